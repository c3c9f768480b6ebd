/*
 * Keeps a settings-button view model's "time since the virus database was last updated" value
 * current. Activation starts a scheduler that runs right away and then every
 * DbUpdateRefreshInterval, asks the update manager for the last update date on the UI thread, and
 * stores the elapsed time. An UpdateCompleted event sets the value at once from its finish time,
 * and a LanguageChanged event makes bindings re-read the unchanged value. Deactivation stops the
 * scheduler, so activation must run again before refreshes resume.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;
using Calvelix.Domain.Settings.Events;
using Calvelix.Application.Utilities;
using TelleRen.ProtectionStatistics.Options;
using Calvelix.Common.Routing.Services;

namespace TelleRen.VirusDatabase.ViewModels
{
    public class VirusDatabaseSettingsButtonViewModel : AppScreen, IHandle<UpdateCompleted>, IHandle<LanguageChanged>
    {
        private readonly IAntivirusUpdateManager _antivirusUpdateManager;
        private readonly IUserInterfaceThreadExecutor _uiThreadExecutor;
        private readonly IAppNavigator _appNavigator;
        private readonly IScheduler _scheduler;
        private readonly ITimeProvider _timeProvider;
        private readonly StatisticsOptions _statisticsOptions;
        /// <summary>
        /// Null until the first known update date arrives; a null date later never clears an
        /// existing value.
        /// </summary>
        private TimeSpan? _timeAgoVirusDbUpdated;

        public VirusDatabaseSettingsButtonViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ITimeProvider timeProvider,
            IScheduler scheduler,
            IAntivirusUpdateManager antivirusUpdateManager,
            IUserInterfaceThreadExecutor uiThreadExecutor,
            IAppNavigator appNavigator,
            StatisticsOptions statisticsOptions) : base(eventAggregator, analyticsController)
        {
            _timeProvider = timeProvider;
            _scheduler = scheduler;
            _antivirusUpdateManager = antivirusUpdateManager;
            _statisticsOptions = statisticsOptions;
            _uiThreadExecutor = uiThreadExecutor;
            _appNavigator = appNavigator;
        }

        public TimeSpan? TimeAgoVirusDbUpdated
        {
            get => _timeAgoVirusDbUpdated;
            // Caliburn's Set raises PropertyChanged only when the new value differs from the
            // stored one.
            private set => Set(ref _timeAgoVirusDbUpdated, value);
        }

        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            // The value itself is unchanged; raising the notification makes bound views read it
            // again, which lets them refresh any text that depends on the language.
            NotifyOfPropertyChange(nameof(TimeAgoVirusDbUpdated));
            return Task.CompletedTask;
        }

        public Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
        {
            // Only a successful run or one that found nothing new refreshes the value; any other
            // result leaves the previous elapsed time in place.
            if (message.Result is UpdaterResult.Success or UpdaterResult.NothingToUpdate)
                SetTimeAgoVirusDbUpdated(message.FinishedAt);

            return Task.CompletedTask;
        }

        public async Task OpenVirusDatabaseSettings()
        {
            await _appNavigator.OpenScreen<VirusDatabaseSettingsViewModel>();
        }
        
        internal override async Task ActivateAsync()
        {
            // The refresh body is wrapped in the UI thread executor because setting the property
            // raises change notifications that bindings consume.
            await _scheduler.ExecuteOnStartAndRepeatedly(_statisticsOptions.DbUpdateRefreshInterval,
                async () => await _uiThreadExecutor.ExecuteAsync(UpdateTimeAgoVirusDbUpdated));
        }

        internal override Task DeactivateAsync(bool close)
        {
            // Stops the same scheduler that ActivateAsync started.
            _scheduler.Stop();
            return Task.CompletedTask;
        }

        private async Task UpdateTimeAgoVirusDbUpdated()
        {
            SetTimeAgoVirusDbUpdated(await GetLastUpdateDate());
        }

        private async Task<DateTime?> GetLastUpdateDate()
        {
            return await _antivirusUpdateManager.GetLastUpdateDateTime();
        }

        private void SetTimeAgoVirusDbUpdated(DateTime? lastDatabaseUpdate)
        {
            // A missing date is ignored, so the last computed value is kept.
            if (lastDatabaseUpdate == null) return;

            // Example: a provider time of 12:00 and a last update at 10:30 give 01:30:00.
            TimeAgoVirusDbUpdated = _timeProvider.NowUtc().Subtract(lastDatabaseUpdate.Value);
        }
    }
}
