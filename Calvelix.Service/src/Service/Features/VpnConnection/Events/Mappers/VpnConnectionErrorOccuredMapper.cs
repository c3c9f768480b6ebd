/*
 * Maps an internal connection error event to the contract event, copying the connection id,
 * location, error code and message, protocol, and the intent and reason behind the connection
 * change.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionErrorOccuredMapper
    : VpnEventMapper<VpnConnectionErrorOccured, ServiceContracts.VpnConnection.Events.VpnConnectionErrorOccured>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionErrorOccured MapInternal(
        VpnConnectionErrorOccured @event)
    {
        // Each value is copied unchanged; nothing is validated or derived.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionErrorOccured
        {
            ConnectionId = @event.ConnectionId,
            Location = @event.Location,
            ErrorCode = @event.ErrorCode,
            ErrorMessage = @event.ErrorMessage,
            Protocol = @event.Protocol,
            ConnectionChangeIntent = @event.ConnectionChangeIntent,
            ConnectionReason = @event.ConnectionReason,
        };
    }
}
