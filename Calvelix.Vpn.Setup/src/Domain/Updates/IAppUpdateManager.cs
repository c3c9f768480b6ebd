/*
 * Contract started with remind and check intervals. It raises AppUpdateNeeded and
 * AppShutdownRequested and exposes Update, RemindLater and a change log URL.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Updates
{
    public interface IAppUpdateManager
    {
        event EventHandler<UpdateNeededEventArgs> AppUpdateNeeded;
        event EventHandler AppShutdownRequested;

        void Start(TimeSpan updateRemindInterval, TimeSpan updateCheckInterval);

        Task<bool> Update();

        void RemindLater();

        string ChangeLogUrl { get; }
    }
}
