
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

/// <summary>
/// Maps the service-side VpnConnectionPauseStateChanged of the Events namespace to the contract
/// event.
/// </summary>
public class VpnPauseStateChangedMapper
    : VpnEventMapper<VpnConnectionPauseStateChanged, ServiceContracts.PauseVpn.PauseStateChanged>
{
    protected override ServiceContracts.PauseVpn.PauseStateChanged MapInternal(
        VpnConnectionPauseStateChanged @event)
    {
        return new ServiceContracts.PauseVpn.PauseStateChanged
        {
            State = @event.NewState
        };
    }
}
