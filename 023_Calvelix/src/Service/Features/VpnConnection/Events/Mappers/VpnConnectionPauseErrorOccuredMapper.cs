namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionPauseErrorOccuredMapper
    : VpnEventMapper<VpnConnectionPauseErrorOccured, ServiceContracts.VpnConnection.Events.VpnConnectionPauseErrorOccured>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionPauseErrorOccured MapInternal(VpnConnectionPauseErrorOccured @event)
    {
        // Only the error message crosses to the client; no connection id is attached to a pause
        // error.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionPauseErrorOccured
        {
            ErrorMessage = @event.ErrorMessage
        };
    }
}
