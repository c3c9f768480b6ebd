/*
 * Immutable event reporting whether the network check at one stage of a connection succeeded.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record ConnectionNetworkCheckFinished : IEvent
{
    public required Guid ConnectionId { get; init; }
    public required NetworkCheckStage Stage { get; init; }
    public required bool IsSuccess { get; init; }
}
