/*
 * Checks for, downloads and installs application updates through a CalvelixUpdater, on a channel
 * chosen once at construction from the app version and the Windows version. GetUpdate reports
 * whether an update exists, downloads it when it is not yet on disk, and converts the updater's
 * info into the domain UpdateInfo. Update then applies it on the same channel. UpdateException
 * failures are logged and become a failed Result or false instead of being thrown.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Updates;
using Calvelix.Update;
using Calvelix.Utilities.OperatingSystem;
using UpdateInfo = Calvelix.Domain.Updates.UpdateInfo;

namespace Calvelix.Infrastructure.Updates
{
    public class AppUpdater : IAppUpdater
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly CalvelixUpdater _updater;
        private readonly IWindowsVersionProvider _windowsVersionProvider;
        private readonly string _updateChannel;
        private readonly Version _legacyOsCompatibilityVersionUpdateChannel = new Version(4, 5, 0, 0);

        public AppUpdater(
            CalvelixUpdater updater,
            Version version,
            IWindowsVersionProvider windowsVersionProvider)
        {
            _updater = updater;
            _windowsVersionProvider = windowsVersionProvider;
            // This runs after _windowsVersionProvider is assigned because GetUpdaterChannel reads
            // it; the threshold field is already set by its initializer before the constructor
            // body runs.
            _updateChannel = GetUpdaterChannel(version);
        }

        public AppUpdater(
            Version version,
            string url,
            HttpClient httpClient,
            IWindowsVersionProvider windowsVersionProvider)
        {
            _updater = new CalvelixUpdater(url, httpClient);
            _windowsVersionProvider = windowsVersionProvider;
            _updateChannel = GetUpdaterChannel(version);
        }

        public string UpdaterChannel => _updateChannel;

        public async Task<Result<UpdateInfo>> GetUpdate(int updateLevel)
        {
            try
            {
                var updateInfo = await _updater.CheckForUpdate(updateLevel, UpdaterChannel);

                if (!updateInfo.UpdateAvailable)
                    return Result.Fail<UpdateInfo>("No updates available");
                // An update that is already on disk is reported as it is, so it is not downloaded
                // a second time.
                if (updateInfo.UpdateDownloaded)
                    return Result.Ok(CreateUpdateInfo(updateInfo));

                // The info returned to the caller comes from this download result, not from the
                // earlier check.
                updateInfo = await _updater.DownloadUpdateAsync(updateLevel, UpdaterChannel);

                return Result.Ok(CreateUpdateInfo(updateInfo));
            }
            catch (UpdateException ex)
            {
                // Only UpdateException becomes a failed Result; any other exception reaches the
                // caller.
                Logger.Error(ex, "Failed to get update info");
                return Result.Fail<UpdateInfo>(ex.Message);
            }
        }

        public async Task<bool> Update(Action shutdownAction = null)
        {
            try
            {
                Logger.Info("Update is available. Updating application");
                var result = await _updater.UpdateAsync(UpdaterChannel, shutdownAction);

                Logger.Info($"Application was updated {result}");
                return result;
            }
            catch (UpdateException ex)
            {
                // Failure is reported as false, the same value the updater can return for an
                // update that did not happen.
                Logger.Error(ex, "Failed to update");
                return false;
            }
        }

        private static UpdateInfo CreateUpdateInfo(Calvelix.Update.UpdateInfo updateInfo) => new UpdateInfo(updateInfo.Title, updateInfo.Description);
        
        private string GetUpdaterChannel(Version version)
        {
            if (version >= _legacyOsCompatibilityVersionUpdateChannel)
            {
                return _windowsVersionProvider.IsWindows10OrLater()
                    ? UpdaterChannels.Stable
                    : UpdaterChannels.Legacy;
            }
            
            return UpdaterChannels.Default;
        }
    }
}
