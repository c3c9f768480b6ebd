/*
 * Event naming, by required id, the connection whose self-heal finished.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Events;

public record WireguardSelfHealFinished : IEvent
{
    public required Guid ConnectionId { get; init; }
}
