using System.Net;
using System.Net.Sockets;
using MediatR;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Providers;

public interface IWebContentBlockerDnsServerProvider
{
    /// <summary>
    ///     Returns active dns server IP with predefined port (DNS protocol standard - 53)
    /// </summary>
    public Task<IpEndpoint> GetActiveDnsServer();
}

public class WebContentBlockerDnsServerProvider(
    IMediator mediator,
    IWebContentBlockerRepository webContentBlockerRepository) : IWebContentBlockerDnsServerProvider
{
    private const int DefaultDnsServerPort = 53;

    private readonly IMediator _mediator = mediator;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository = webContentBlockerRepository;

    /// <summary>
    /// Takes the first IPv4 server left after the filter's own listener is removed. An empty list
    /// passes EnsureHasIpv4 and leads to the InvalidOperationException below.
    /// </summary>
    public async Task<IpEndpoint> GetActiveDnsServer()
    {
        var dnsServers = await GetActiveDnsServers();
        EnsureHasIpv4(dnsServers);
        var dnsServer = dnsServers.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);

        // This shouldn't really happen, because we checked that the dns servers has an IPv4 address, so the first filtered returns an element
        if (dnsServer is null) throw new InvalidOperationException("Can't get active DNS servers.");

        // The port is always 53, whatever the address.
        return new IpEndpoint
        {
            IpAddress = dnsServer,
            Port = DefaultDnsServerPort
        };
    }

    private async Task<IPAddress[]> GetActiveDnsServers()
    {
        var dnsServers = await _mediator.Send<IPAddress[]>(new ActiveDnsServerQuery());
        var dnsFilterSettings = await _webContentBlockerRepository.GetDnsFilterSettings();

        return dnsFilterSettings == null
            ? dnsServers // Should never happen, because dns settings should already be persisted, but let's be safe
            : dnsServers.Where(a =>
                    !a.Equals(dnsFilterSettings
                        .ListenerEndpointAddressIpv4)) // filter out the DNS filter's own listener address.
                .ToArray(); // Otherwise, we will get an infinite loop when trying to resolve a DNS request
    }

    /// <summary>
    /// Throws only when there are addresses and every one is IPv6. A mixed list passes, and so does
    /// an empty one.
    /// </summary>
    private static void EnsureHasIpv4(IPAddress[] a)
    {
        var addresses = a.ToArray();
        if (addresses.Any() && AreOnlyIpv6Addresses(addresses)) throw new MissingIpv4DnsServerException();
    }

    private static bool AreOnlyIpv6Addresses(IEnumerable<IPAddress> a)
    {
        return a.All(p => p.AddressFamily == AddressFamily.InterNetworkV6);
    }
}
