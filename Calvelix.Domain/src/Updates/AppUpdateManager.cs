/*
 * Coordinates app updates. Start stores the remind interval and asks the updater for an update at
 * the stored update level. When one is found, it marks an update as available in settings and
 * raises AppUpdateAvailable, and it also raises AppUpdateNeeded if the last reminder time plus the
 * interval has passed. Update hands the updater a callback that clears the available flag, creates
 * a new update level, waits half a second and raises AppShutdownRequested. RemindLater records the
 * current time, so the next check waits a full interval.
 */
using System.Globalization;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Timing;

namespace Calvelix.Domain.Updates
{
    public class AppUpdateManager : IAppUpdateManager
    {
        private readonly SettingsStorage _settingsStorage;
        private readonly IAppUpdater _appUpdater;
        private TimeSpan _updateRemindInterval;
        private readonly ITimeProvider _timeProvider;

        public AppUpdateManager(IAppUpdater appUpdater, SettingsStorage settingsStorage, string partialChangeLogUrl, ITimeProvider timeProvider)
        {
            _appUpdater = appUpdater;
            _settingsStorage = settingsStorage;
            _timeProvider = timeProvider;
            string channel = GetChangeLogUrlPrefix(appUpdater.UpdaterChannel);
            // partialChangeLogUrl is a format string whose {0} takes the channel prefix: channel
            // "stable" gives "stable/", "legacy" gives "legacy/", and any other channel gives an
            // empty string.
            ChangeLogUrl = string.Format(CultureInfo.InvariantCulture, partialChangeLogUrl, channel);
        }

        public string ChangeLogUrl { get; }

        public event EventHandler<UpdateNeededEventArgs>? AppUpdateNeeded;
        public event EventHandler<UpdateAvailableEventArgs>? AppUpdateAvailable;
        public event EventHandler? AppShutdownRequested;


        public async Task Start(TimeSpan updateRemindInterval)
        {
            // The interval must be stored before the check, since IsUpdateRequested reads it.
            _updateRemindInterval = updateRemindInterval;
            await CheckForDownloadedUpdate();
        }

        public async Task<bool> Update()
        {
            return await _appUpdater.Update(RaiseAppShutdownRequested);
        }

        public async Task RemindLater()
        {
            await _settingsStorage.SaveUpdateDialogShownTime(_timeProvider.NowUtc());
        }

        private async Task CheckForDownloadedUpdate()
        {
            int updateLevel = await _settingsStorage.GetUpdateLevel();
            Result<UpdateInfo> update = await _appUpdater.GetUpdate(updateLevel);
            if (!update.Success)
            {
                return;
            }

            await _settingsStorage.SaveUpdateAvailable(true);
            RaiseAppUpdateAvailable(update.Value!);

            if (await IsUpdateRequested())
            {
                RaiseAppUpdateNeeded(update.Value!);
            }
        }

        private async Task<bool> IsUpdateRequested()
        {
            // An update counts as needed only once strictly more than the interval has passed
            // since the dialog was last shown; for example, if it was shown at 10:00 with a
            // four-hour interval, it is needed only after 14:00.
            return await _settingsStorage.GetUpdateDialogShownTime() + _updateRemindInterval < _timeProvider.NowUtc();
        }

        private void RaiseAppUpdateNeeded(UpdateInfo update)
        {
            AppUpdateNeeded?.Invoke(this, new UpdateNeededEventArgs(update));
        }

        private void RaiseAppUpdateAvailable(UpdateInfo update)
        {
            AppUpdateAvailable?.Invoke(this, new UpdateAvailableEventArgs(update));
        }

        private async void RaiseAppShutdownRequested()
        {
            await _settingsStorage.SaveUpdateAvailable(false);
            await _settingsStorage.GenerateNewUpdateLevel();
            await Task.Delay(500);
            AppShutdownRequested?.Invoke(this, EventArgs.Empty);
        }

        private static string GetChangeLogUrlPrefix(string updaterChannel)
        {
            return updaterChannel is "legacy" or "stable" ? $"{updaterChannel}/" : string.Empty;
        }
    }
}
