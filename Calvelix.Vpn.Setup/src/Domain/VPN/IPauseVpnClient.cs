/*
 * Asynchronous client contract that enables a pause for a TimeSpan and can disable or cancel it.
 * Its events carry StateChanged messages, a double countdown and string error texts.
 */
using System;
using System.Threading.Tasks;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN
{
    public interface IPauseVpnClient
    {
        Task EnablePauseAsync(TimeSpan duration);

        Task DisablePauseAsync();

        Task CancelPauseAsync();

        event EventHandler<StateChanged> StateChanged;

        event EventHandler<double> PauseCountdownChanged;

        event EventHandler<string> ErrorOccurred;
    }
}
