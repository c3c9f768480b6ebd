/*
 * DNS servers of one network adapter. The IPv4 pair is required at creation, while the IPv6 pair
 * is optional and, unlike the rest, settable afterwards.
 */
using System.Net;

namespace Calvelix.Service.Features.WebContentBlocker.Models;

public record NetworkAdapterDnsIpAddresses
{
    public required Guid NetworkAdapterId { get; init; }
    public required uint NetworkAdapterIndex { get; init; }
    public required IPAddress PreferredDnsIpAddressIpv4 { get; init; }
    public required IPAddress AlternativeDnsIpAddressIpv4 { get; init; }
    public IPAddress? PreferredDnsIpAddressIpv6 { get; set; }
    public IPAddress? AlternativeDnsIpAddressIpv6 { get; set; }
}
