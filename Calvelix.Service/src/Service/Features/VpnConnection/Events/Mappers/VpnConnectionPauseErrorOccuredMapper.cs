/*
 * Maps the internal pause error event to the pause contract's PauseVpnErrorOccurred, passing
 * through only the error message.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionPauseErrorOccuredMapper
    : VpnEventMapper<VpnConnectionPauseErrorOccured, ServiceContracts.PauseVpn.PauseVpnErrorOccurred>
{
    protected override ServiceContracts.PauseVpn.PauseVpnErrorOccurred MapInternal(VpnConnectionPauseErrorOccured @event)
    {
        return new ServiceContracts.PauseVpn.PauseVpnErrorOccurred
        {
            ErrorMessage = @event.ErrorMessage
        };
    }
}
