using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VPN.Wireguard
{
    /// <summary>
    /// Sent to the app over the message bridge when the WireGuard connection state changes; the
    /// service maps it from WireguardConnectionStateChanged.
    /// </summary>
    public class WireguardStateChanged : VPN.Models.VpnConnection
    {
        public WireguardStateChanged(Location location, OpenVpnDetailedState state, int protocol, bool reconnectAfterDrop = false)
        : base(location, state, protocol, reconnectAfterDrop)
        {
        }
    }
}
