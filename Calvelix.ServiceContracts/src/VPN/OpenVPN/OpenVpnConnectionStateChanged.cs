/*
 * Event form of VpnConnection for OpenVPN state changes; it always passes reconnectAfterDrop as
 * false, so the flag is never set here.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Messaging;
namespace Calvelix.ServiceContracts.VPN.OpenVPN
{
    public class OpenVpnConnectionStateChanged : VPN.Models.VpnConnection, IEvent
    {
        public OpenVpnConnectionStateChanged(Location location, OpenVpnDetailedState state, int protocol)
        : base(location, state, protocol, reconnectAfterDrop: false)
        {
        }
    }
}
