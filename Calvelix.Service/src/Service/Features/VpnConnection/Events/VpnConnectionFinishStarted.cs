/*
 * Immutable IEvent record with a connection id, its change intent and whether it was connected;
 * every property is required.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionFinishStarted : IEvent
{
    public required Guid ConnectionId { get; init; }

    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }

    public required bool WasConnected { get; init; }
}
