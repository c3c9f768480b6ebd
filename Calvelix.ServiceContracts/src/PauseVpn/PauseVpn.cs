/*
 * Contracts for pausing a VPN: IPausable is the side that can be paused and reports each state
 * change, while IPauseVpnService runs a pause for a given duration and cancels it.
 */
using System;
using System.Threading.Tasks;
using Calvelix.ServiceContracts.VPN.Models;


namespace Calvelix.ServiceContracts.PauseVpn
{
    public interface IPausable
    {
        event Action<OpenVpnDetailedState> VpnStateChanged;
        bool IsConnected();
        Task EnablePauseAsync();
        Task DisablePauseAsync();
    }

    public interface IPauseVpnService
    {
        Task EnablePauseAsync(TimeSpan duration);
        Task DisablePauseAsync();
        Task CancelPause(bool forcePause = false);
    }
}
