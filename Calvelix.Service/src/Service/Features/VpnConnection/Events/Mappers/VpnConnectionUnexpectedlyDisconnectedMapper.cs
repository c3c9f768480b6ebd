/*
 * Maps the internal unexpected-disconnect event to the contract event, carrying the connection id
 * together with the protocol and location in use.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionUnexpectedlyDisconnectedMapper
    : VpnEventMapper<VpnConnectionUnexpectedlyDisconnected, ServiceContracts.VpnConnection.Events.VpnConnectionUnexpectedlyDisconnected>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionUnexpectedlyDisconnected MapInternal(
        VpnConnectionUnexpectedlyDisconnected @event)
    {
        // The three values are copied one to one; nothing else about the connection is added.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionUnexpectedlyDisconnected
        {
            ConnectionId = @event.ConnectionId,
            Protocol = @event.Protocol,
            Location = @event.Location
        };
    }
}
