/*
 * Callback contract that receives a PauseVpnCountdownUpdated message and returns void.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN
{
    public interface IListenPauseVpnCountdownChange
    {
        void OnPauseVpnCountdownChanged(PauseVpnCountdownUpdated secondsLeft);
    }
}
