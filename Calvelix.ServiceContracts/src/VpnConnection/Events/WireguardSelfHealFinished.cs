/*
 * Record holding only the required Guid of the connection it refers to.
 */
namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record WireguardSelfHealFinished
{
    public required Guid ConnectionId { get; init; }
}
