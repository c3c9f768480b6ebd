/*
 * Event form of VpnConnection for Wireguard state changes; unlike the OpenVPN event it passes
 * reconnectAfterDrop through, and it also uses OpenVpnDetailedState.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Messaging;
namespace Calvelix.ServiceContracts.VPN.Wireguard
{
    public class WireguardConnectionStateChanged : VPN.Models.VpnConnection, IEvent
    {
        public WireguardConnectionStateChanged(Location location, OpenVpnDetailedState state, int protocol, bool reconnectAfterDrop = false)
        : base(location, state, protocol, reconnectAfterDrop)
        {
        }
    }
}
