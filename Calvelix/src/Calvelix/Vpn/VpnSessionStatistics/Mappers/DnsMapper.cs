/*
 * Maps DNS error codes and DNS transport enum values to the fixed lowercase strings recorded in
 * VPN session statistics, as extension methods on those enums.
 */
using Calvelix.Infrastructure.Networking.DnsService.Models;

namespace Calvelix.Vpn.VpnSessionStatistics.Mappers;

public static class
	DnsMapper
{
	private const string ZeroResultsResolved = "zero_results_resolved";
	private const string AccessDenied = "access_denied";
	private const string Unknown = "unknown";

	public static string ToVpnStatsString(this DnsError dnsError)
	{
		// Unknown and any unlisted error both report as "unknown".
		return dnsError switch
		{
			DnsError.ZeroResultsResolved => ZeroResultsResolved,
			DnsError.AccessDenied => AccessDenied,
			DnsError.Unknown => Unknown,
			_ => Unknown
		};
	}

	public static string ToVpnStatsString(this DnsProtocol transport)
	{
		// Transports other than Doh and Udp yield an empty string rather than "unknown", unlike
		// the error mapping above.
		return transport switch
		{
			DnsProtocol.Doh => "doh",
			DnsProtocol.Udp => "udp",
			_ => string.Empty
		};
	}
}
