/*
 * Declares pause-VPN settings with a change event and three ChangeStatusOfPauseVpn overloads
 * taking a reset time, a ResetAfterOption or a plain flag.
 */
using Calvelix.Domain.Settings;
using System;
using System.Threading.Tasks;
using EventArgs = Calvelix.Domain.Settings.Events.EventArguments;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IPauseVpnSettings
    {
        event EventArgs.PauseVpnChangeEventHandler PauseVpnChange;

        Task ChangeStatusOfPauseVpn(DateTime resetTime);
        Task ChangeStatusOfPauseVpn(ResetAfterOption type);
        Task ChangeStatusOfPauseVpn(bool status);
        Task ClearPauseTimerAsync();
        /// <summary>
        /// Returns a nullable DateTime, so callers must handle the case where no time is stored.
        /// </summary>
        Task<DateTime?> Get();

        Task<PauseVpnInfo> GetStatusOfPauseInfo();
    }
}
