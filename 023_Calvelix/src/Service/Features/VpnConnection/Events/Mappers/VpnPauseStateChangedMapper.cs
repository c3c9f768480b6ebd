using Calvelix.Service.Features.VpnBlocking.Events;

namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

/// <summary>
/// Maps VpnConnectionPauseStateChanged, whose service-side type comes from the VpnBlocking.Events
/// namespace through the using above.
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
