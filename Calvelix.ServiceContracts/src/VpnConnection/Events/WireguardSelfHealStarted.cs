/*
 * Record pairing a required connection Guid with the required name string of a self-heal action.
 */
namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record WireguardSelfHealStarted
{
    public required Guid ConnectionId { get; init; }
    public required string SelfHealActionName { get; init; }
}
