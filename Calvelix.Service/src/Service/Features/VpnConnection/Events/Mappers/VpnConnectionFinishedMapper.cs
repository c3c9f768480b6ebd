/*
 * Maps the internal connection-finished event to the contract event, copying the connection id,
 * the requested protocol, the connection duration and the intent behind the change.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionFinishedMapper
    : VpnEventMapper<VpnConnectionFinished, ServiceContracts.VpnConnection.Events.VpnConnectionFinished>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionFinished MapInternal(
        VpnConnectionFinished @event)
    {
        // Only these four values are carried; the contract event gets nothing beyond what the
        // internal event holds.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionFinished
        {
            ConnectionId = @event.ConnectionId,
            RequestedProtocol = @event.RequestedProtocol,
            ConnectionDuration = @event.ConnectionDuration,
            ConnectionChangeIntent = @event.ConnectionChangeIntent
        };
    }
}
