/*
 * IEvent record pairing a connection id with a new PauseStates value; both required.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionPauseStateChanged : IEvent
{
    public required Guid ConnectionId { get; init; }

    public required PauseStates NewState { get; init; }
}
