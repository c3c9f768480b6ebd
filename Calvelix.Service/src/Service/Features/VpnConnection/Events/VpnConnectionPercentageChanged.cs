/*
 * Internal event reporting a connection's progress percentage; both members are required and must
 * be set on creation.
 */
namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionPercentageChanged : IEvent
{
    public required Guid ConnectionId { get; init; }
    public required int Percentage { get; init; }
}
