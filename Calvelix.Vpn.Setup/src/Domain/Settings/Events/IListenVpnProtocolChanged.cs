/*
 * Callback contract that receives one VpnProtocol enum value and returns no value.
 */
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenVpnProtocolChanged
    {
        void OnVpnProtocolChanged(VpnProtocol protocol);
    }
}
