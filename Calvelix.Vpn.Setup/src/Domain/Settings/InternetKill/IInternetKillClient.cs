/*
 * Asynchronous client contract with paired enable and disable calls for two switches, plus a
 * strict or soft choice; each can be read back through an Is...Async query. Three events report
 * changes as booleans, and a fourth, carrying plain EventArgs, reports a failed toggle.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings.InternetKill
{
    public interface IInternetKillClient
    {
        event EventHandler<bool> OnKillSwitchChanged;

        event EventHandler<bool> OnInternetKillChanged;

        event EventHandler<EventArgs> OnInternetKillToggleFailed;

        event EventHandler<bool> OnKillSwitchOptionChanged;

        Task EnableKillSwitch();

        Task DisableKillSwitch();

        Task<bool> IsKillSwitchEnabledAsync();

        Task<bool> IsInternetKillEnabledAsync();

        Task EnableInternetKillAsync();

        Task DisableInternetKillAsync();

        Task SetStrictKillSwitch();

        Task SetSoftKillSwitch();

        Task<bool> IsStrictKillSwitchEnabledAsync();
    }
}
