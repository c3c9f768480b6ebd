/*
 * Maps the service's internal VpnConnectionStateChanged event to the contract event of the same
 * name. It copies the connection id, the new and previous states, location, protocol, the
 * ChangedWithIntent flag, reason, intent and the manual-connection flag across unchanged. The two
 * types share a simple name, so both are written with full namespaces.
 */
using Calvelix.Service.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnStateChangedMapper : VpnEventMapper<Service.Features.VpnConnection.Events.VpnConnectionStateChanged, Calvelix.ServiceContracts.VpnConnection.Events.VpnConnectionStateChanged>
{
    protected override Calvelix.ServiceContracts.VpnConnection.Events.VpnConnectionStateChanged MapInternal(Service.Features.VpnConnection.Events.VpnConnectionStateChanged @event) =>
        new()
        {
            ConnectionId = @event.ConnectionId,
            NewState = @event.NewState,
            PreviousState = @event.PreviousState,
            Location = @event.Location,
            Protocol = @event.Protocol,
            ChangedWithIntent = @event.ChangedWithIntent,
            ConnectionReason = @event.ConnectionReason,
            ConnectionChangeIntent = @event.ConnectionChangeIntent,
            IsManualConnection = @event.IsManualConnection,
        };
}
