
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

/// <summary>
/// Maps the service-side VpnConnectionPauseStateChanged of the Events namespace to the contract
/// event.
/// </summary>
public class VpnPauseStateChangedMapper
    : VpnEventMapper<VpnConnectionPauseStateChanged,
        ServiceContracts.VpnConnection.Events.VpnConnectionPauseStateChanged>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionPauseStateChanged MapInternal(
        VpnConnectionPauseStateChanged @event)
    {
        return new ServiceContracts.VpnConnection.Events.VpnConnectionPauseStateChanged
        {
            ConnectionId = @event.ConnectionId,
            NewState = @event.NewState
        };
    }
}
