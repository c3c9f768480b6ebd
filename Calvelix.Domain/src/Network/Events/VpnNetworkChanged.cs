/*
 * Immutable event record carrying the VPN network's IPv4 and IPv6 strings, both set at
 * construction.
 */
namespace Calvelix.Domain.Network.Events;

public record VpnNetworkChanged
{
    public required string IPv4 { get; init; }
    public required string IPv6 { get; init; }
}
