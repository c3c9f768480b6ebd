/*
 * Builds the system DNS resolver once and returns that same instance on every later Create call.
 * Its server list puts the fallback addresses first, then the DNS servers of network interfaces
 * that are up. Duplicates are removed, and each server gets port 53.
 */
using Calvelix.Utilities;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Dns = Calvelix.Dns.Resolver;


namespace Calvelix.Infrastructure.DnsService;

public class ResolverFactory : IResolverFactory
{
    private readonly IPAddress[] _fallbackIpAddresses;
    private Dns _dnsResolver;

    public ResolverFactory(IPAddress[] fallbackDnsAddresses)
    {
        _fallbackIpAddresses = fallbackDnsAddresses;
    }

    public async Task<Dns> Create()
    {
        _dnsResolver ??= new Dns(await GetDnsServersAddresses());

        return _dnsResolver;
    }

    private async Task<IPEndPoint[]> GetDnsServersAddresses()
    {
        var systemIpAddresses = (await GetAllNetworkInterfaces())
            .Where(ni => ni.OperationalStatus == OperationalStatus.Up)
            .SelectMany(ni => ni.GetIPProperties().DnsAddresses)
            .Distinct().ToArray();

        return _fallbackIpAddresses.Concat(systemIpAddresses)
            .Distinct()
            .Select(a => new IPEndPoint(a, 53))
            .ToArray();
    }

    /// <summary>
    /// A NetworkInformationException from the interface query is retried with 100 and 100 as count
    /// and interval, without logging; if it keeps failing, the empty array leaves only the fallback
    /// servers.
    /// </summary>
    private static Task<NetworkInterface[]> GetAllNetworkInterfaces() =>
        new Retry<NetworkInterface[]>(100, 100,
                _ => _ is NetworkInformationException,
                (_, _) => { /* ignore */ },
                () => Task.FromResult(NetworkInterface.GetAllNetworkInterfaces()))
            .FallbackIfAllRetriesFail(Array.Empty<NetworkInterface>());
}
