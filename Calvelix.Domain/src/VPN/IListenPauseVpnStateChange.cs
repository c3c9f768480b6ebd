/*
 * Listener that receives pause VPN state changes as a StateChanged message from the service
 * contracts.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN
{
    public interface IListenPauseVpnStateChange
    {
        void OnPauseVpnStateChange(StateChanged args);
    }
}
