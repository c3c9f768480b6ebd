using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IPauseVpnSettings
    {
        /// <summary>
        /// Stored as DateTime; compare values in one kind, local or UTC, throughout.
        /// </summary>
        Task<DateTime> GetPauseOnDisconnectShowDate();

        Task SavePauseOnDisconnectShowDate(DateTime latestPauseOnDisconnectShownDate);
    }
}
