/*
 * Maps the internal connection-created event to its contract form; the only data carried across is
 * the new connection's id.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionCreatedMapper
    : VpnEventMapper<VpnConnectionCreated, ServiceContracts.VpnConnection.Events.VpnConnectionCreated>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionCreated MapInternal(
        VpnConnectionCreated @event)
    {
        return new ServiceContracts.VpnConnection.Events.VpnConnectionCreated
        {
            ConnectionId = @event.ConnectionId
        };
    }
}
