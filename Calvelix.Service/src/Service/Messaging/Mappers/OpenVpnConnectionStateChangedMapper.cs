/*
 * Converts an OpenVPN connection-state event into an OpenVpnStateChanged message, copying its
 * location, state and protocol unchanged.
 */
using Calvelix.ServiceContracts.VPN.OpenVPN;

namespace Calvelix.Service.Messaging.Mappers;

public class OpenVpnConnectionStateChangedMapper : VpnEventMapper<OpenVpnConnectionStateChanged, OpenVpnStateChanged>
{
    protected override OpenVpnStateChanged MapInternal(OpenVpnConnectionStateChanged @event)
    {
        return new OpenVpnStateChanged(@event.Location, @event.State, @event.Protocol);
    }
}
