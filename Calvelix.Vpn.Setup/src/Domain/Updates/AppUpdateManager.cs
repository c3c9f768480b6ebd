/*
 * Runs update checks on a timer and, once the updater reports an update, stops the timer, records
 * that an update is available and raises AppUpdateNeeded. Start must run before RemindLater, which
 * reuses the reminder interval Start stores. Update hands ShutdownApp to the updater as a
 * callback; it clears the available flag, creates a new update level and raises
 * AppShutdownRequested.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.Updates
{
    public class AppUpdateManager : IAppUpdateManager
    {
        private readonly SettingsStorage _settingsStorage;
        private readonly IAppUpdater _appUpdater;
        private readonly ITimer _timer;
        private TimeSpan _updateReminderInterval;
        private readonly string _changeLogUrl;

        public AppUpdateManager(
            ITimer timer,
            IAppUpdater appUpdater,
            SettingsStorage settingsStorage,
            string partialChangeLogUrl)
        {
            _timer = timer;
            _appUpdater = appUpdater;
            _settingsStorage = settingsStorage;

            var channel = GetReleaseChannelName(appUpdater.UpdaterChannel);

            // partialChangeLogUrl is a format string whose {0} receives the channel prefix: for
            // channel "stable", "{0}notes" becomes "stable-notes"; for any channel other than
            // stable or legacy the placeholder becomes empty.
            _changeLogUrl = string.Format(partialChangeLogUrl, channel);
        }

        public event EventHandler<UpdateNeededEventArgs> AppUpdateNeeded;

        public event EventHandler AppShutdownRequested;

        public void Start(TimeSpan updateRemindInterval, TimeSpan updateCheckInterval)
        {
            _updateReminderInterval = updateRemindInterval;

            _timer.Start(updateCheckInterval, ExecuteUpdateCheck, true);
        }

        public async Task<bool> Update()
        {
            return await _appUpdater.Update(ShutdownApp);
        }

        public void RemindLater()
        {
            // Before Start has run, the reminder interval is still TimeSpan's default of zero.
            _timer.Start(_updateReminderInterval, ExecuteUpdateCheck, false);
        }

        public string ChangeLogUrl => _changeLogUrl;

        private async Task ExecuteUpdateCheck()
        {
            int updateLevel = await _settingsStorage.GetUpdateLevel();

            Result<UpdateInfo> updateCheck = await _appUpdater.GetUpdate(updateLevel);

            // A failed check changes nothing here, so the timer is left as it was.
            if (updateCheck.Success)
            {
                _timer.Stop();
                await _settingsStorage.SaveUpdateAvailable(true);

                OnAppUpdateNeeded(updateCheck.Value);
            }
        }

        private void OnAppUpdateNeeded(UpdateInfo updateInfo)
        {
            AppUpdateNeeded?.Invoke(this, new UpdateNeededEventArgs(updateInfo));
        }

        /// <summary>
        /// Being async void, it returns to the updater at its first await, and its exceptions
        /// cannot be observed by that caller.
        /// </summary>
        private async void ShutdownApp()
        {
            await _settingsStorage.SaveUpdateAvailable(false);
            await _settingsStorage.GenerateNewUpdateLevel();

            // AppShutdownRequested fires only after both settings writes and a 500 ms delay.
            await Task.Delay(500);

            AppShutdownRequested?.Invoke(this, EventArgs.Empty);
        }
        private string GetReleaseChannelName(string releaseChannel)
        {
            if (releaseChannel == UpdaterChannels.Stable || releaseChannel == UpdaterChannels.Legacy)
            {
                return $"{ releaseChannel }-";
            }

            return string.Empty;
        }
    }
}
