using System;
using System.Threading.Tasks;

namespace Calvelix.Update
{
    /// <summary>
    /// The defaults select the "default" channel, update level 0 and the x86/x64 setup.
    /// </summary>
    public interface ICalvelixUpdater
    {
        Task<UpdateInfo> CheckForUpdate(int userUpdateLevel = 0, string updateChannel = "default", bool isArm64 = false);

        Task<UpdateInfo> DownloadUpdateAsync(int userUpdateLevel = 0, string updateChannel = "default", bool isArm64 = false);

        Task<bool> UpdateAsync(string updateChannel = "default", Func<Task> shutdownCallback = null);

        Task<string> GetStoredInstallerPath(string updateChannel);

        Task RemoveUpdates();
    }
}
