/*
 * Listener that receives the VpnProtocol value selected after a change.
 */
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenVpnProtocolChanged
    {
        void OnVpnProtocolChanged(VpnProtocol protocol);
    }
}
