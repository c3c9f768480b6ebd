/*
 * Contract for finding, installing and removing app updates; it also exposes the update channel
 * and the stored installer path.
 */
using FluentResults;

namespace Calvelix.Domain.Updates;

public interface IAppUpdater
{
    string GetUpdateChannel();
    Task<Result<UpdateInfo>> GetUpdate(int updateLevel, bool shouldIncludeBetaVersions);
    Task<bool> Update(Func<Task> shutdownAction = null);
    Task RemoveUpdates();
    Task<string> GetStoredInstallerPath();
}
