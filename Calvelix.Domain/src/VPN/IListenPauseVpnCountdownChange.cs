/*
 * Listener that receives each pause VPN countdown update as a PauseVpnCountdownUpdated object.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN;

public interface IListenPauseVpnCountdownChange
{
    void OnPauseVpnCountdownChanged(PauseVpnCountdownUpdated secondsLeft);
}
