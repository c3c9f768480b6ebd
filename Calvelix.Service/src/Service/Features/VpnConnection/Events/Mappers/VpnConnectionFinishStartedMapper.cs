/*
 * Maps the internal finish-started event to the contract event, passing the connection id, the
 * change intent and whether the connection had been connected.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionFinishStartedMapper
    : VpnEventMapper<VpnConnectionFinishStarted, ServiceContracts.VpnConnection.Events.VpnConnectionFinishStarted>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionFinishStarted MapInternal(
        VpnConnectionFinishStarted @event)
    {
        // WasConnected is copied as given, so the contract side sees the same flag the internal
        // event was created with.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionFinishStarted
        {
            ConnectionId = @event.ConnectionId,
            ConnectionChangeIntent = @event.ConnectionChangeIntent,
            WasConnected = @event.WasConnected
        };
    }
}
