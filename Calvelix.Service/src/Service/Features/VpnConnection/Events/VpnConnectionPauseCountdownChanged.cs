/*
 * IEvent record pairing a connection id with the pause time still remaining.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionPauseCountdownChanged : IEvent
{
    public required Guid ConnectionId { get; init; }

    public required TimeSpan RemainingTime { get; init; }
}
