using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VPN.OpenVPN
{
    /// <summary>
    /// Sent to the app over the message bridge when the OpenVPN connection state changes; the
    /// service maps it from OpenVpnConnectionStateChanged.
    /// </summary>
    public class OpenVpnStateChanged : VPN.Models.VpnConnection
    {
        public OpenVpnStateChanged(Location location, OpenVpnDetailedState state, int protocol)
        : base(location, state, protocol, reconnectAfterDrop: false)
        {
        }
    }
}
