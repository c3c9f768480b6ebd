/*
 * Converts a WireGuard connection-state event into a WireguardStateChanged message, copying
 * location, state, protocol and the reconnect-after-drop flag.
 */
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Messaging.Mappers;

public class WireguardConnectionStateChangedMapper :
    VpnEventMapper<WireguardConnectionStateChanged, WireguardStateChanged>
{
    protected override WireguardStateChanged MapInternal(WireguardConnectionStateChanged @event)
    {
        return new WireguardStateChanged(@event.Location, @event.State, @event.Protocol, @event.ReconnectAfterDrop);
    }
}
