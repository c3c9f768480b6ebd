/*
 * Immutable record of DNS filter settings: an IPv4 listener address and port, an IPv4 resolver
 * address and port, and category flag words.
 */
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record DnsFilterSettingsData
{
    public required IPAddress ListenerEndpointAddressIpv4 { get; init; }
    public required int ListenerEndpointPort { get; init; }
    public required IPAddress DnsResolverIpAddressIpv4 { get; init; }
    public required int DnsResolverPort { get; init; }
    /// <summary>
    /// Record equality compares this array by reference, not by its elements.
    /// </summary>
    public required ulong[] WebCategoryBitwiseFlags { get; init; }
}
