/*
 * Callback contract that receives a pause StateChanged message and returns nothing.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN
{
    public interface IListenPauseVpnStateChange
    {
        void OnPauseVpnStateChange(StateChanged args);
    }
}
