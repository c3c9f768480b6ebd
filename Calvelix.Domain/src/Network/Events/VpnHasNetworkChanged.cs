/*
 * Immutable event record with one required flag saying whether the VPN has a network.
 */
namespace Calvelix.Domain.Network.Events;

public record VpnHasNetworkChanged
{
    public required bool HasNetwork { get; init; }
}
