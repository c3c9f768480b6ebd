/*
 * Update workflow: Start takes a reminder interval, Update returns a bool, and RemindLater defers.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Common.Updates.Managers;

public interface IAppUpdateManager
{
    string GetChangeLogUrl();
    Task Start(TimeSpan updateRemindInterval);
    Task<bool> Update();
    Task RemindLater();
}
