/*
 * View model for the statistics screen, exposing files scanned, websites blocked and the time
 * elapsed since the last virus database update. Activation loads the current counts, enables the
 * refresh manager and schedules a repeated recomputation of the elapsed time, and deactivation
 * disables the manager and stops the scheduler. After that, counts change only through
 * ProtectionStatisticsReportChanged events. The elapsed time is set both by the scheduled poll of
 * the update manager and by successful UpdateCompleted events, and both go through
 * SetTimeAgoVirusDbUpdated.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.ProtectionStatistics.Managers;
using TelleRen.ProtectionStatistics.Options;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Caliburn.Micro;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;

namespace TelleRen.ProtectionStatistics.ViewModels;

public class StatisticsViewModel : AppScreen, IHandle<ProtectionStatisticsReportChanged>, IHandle<UpdateCompleted>, IHandle<LanguageChanged>
{
    private readonly IProtectionStatisticsRefreshManager _statisticsRefreshManager;
    private readonly IProtectionStatisticsClient _protectionStatisticsClient;
    private readonly IAntivirusUpdateManager _antivirusUpdateManager;
    private readonly ITimeProvider _timeProvider;
    private readonly IScheduler _scheduler;
    private readonly StatisticsOptions _statisticsOptions;
    private long _totalFilesScanned;
    private long _totalWebsitesBlocked;
    /// <summary>
    /// Null until a last-update time is first known, and never set back to null afterwards, because
    /// SetTimeAgoVirusDbUpdated ignores null input.
    /// </summary>
    private TimeSpan? _timeAgoVirusDbUpdated;

    public StatisticsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IProtectionStatisticsRefreshManager statisticsRefreshManager,
        IAntivirusUpdateManager antivirusUpdateManager,
        ITimeProvider timeProvider,
        IScheduler scheduler,
        IProtectionStatisticsClient protectionStatisticsClient,
        StatisticsOptions statisticsOptions)
        : base(eventAggregator, analyticsController)
    {
        _protectionStatisticsClient = protectionStatisticsClient;
        _statisticsRefreshManager = statisticsRefreshManager;
        _antivirusUpdateManager = antivirusUpdateManager;
        _timeProvider = timeProvider;
        _scheduler = scheduler;
        RealtimeScansTodayTranslation = GetTranslation("Antivirus_Statistics_RealtimeScansToday");
        MaliciousUrlsBlockedTranslation = GetTranslation("Antivirus_Statistics_MaliciousUrlsBlockedThisMonth");
        VirusDatabaseUpdatedTranslation = GetTranslation("Antivirus_Statistics_VirusDatabaseUpdated");
        _statisticsOptions = statisticsOptions;
    }

    public ITranslation VirusDatabaseUpdatedTranslation { get; }

    public ITranslation MaliciousUrlsBlockedTranslation { get; }

    public ITranslation RealtimeScansTodayTranslation { get; }

    public long TotalWebsitesBlocked
    {
        get => _totalWebsitesBlocked;
        set => Set(ref _totalWebsitesBlocked, value);
    }

    public long TotalFilesScanned
    {
        get => _totalFilesScanned;
        set => Set(ref _totalFilesScanned, value);
    }

    public TimeSpan? TimeAgoVirusDbUpdated
    {
        get => _timeAgoVirusDbUpdated;
        // Written only through SetTimeAgoVirusDbUpdated, which computes the value from the current
        // UTC time.
        private set => Set(ref _timeAgoVirusDbUpdated, value);
    }

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        // The value itself is unchanged; raising the notification makes bindings read it again, so
        // any language-dependent display of the elapsed time is redone.
        NotifyOfPropertyChange(nameof(TimeAgoVirusDbUpdated));
        return Task.CompletedTask;
    }

    #region Events

    public Task HandleAsync(ProtectionStatisticsReportChanged message, CancellationToken cancellationToken)
    {
        TotalWebsitesBlocked = message.TotalWebsitesBlocked;
        TotalFilesScanned = message.TotalFilesScanned;

        return Task.CompletedTask;
    }

    public Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        // A failed update leaves the previous value in place. For success or nothing-to-update,
        // FinishedAt is taken as the last update time.
        if (message.Result is UpdaterResult.Success or UpdaterResult.NothingToUpdate)
        {
            SetTimeAgoVirusDbUpdated(message.FinishedAt);
        }

        return Task.CompletedTask;
    }

    #endregion

    #region Screen callbacks

    /// <summary>
    /// If fetching current statistics fails, OnSuccess does nothing and the counts keep their
    /// earlier values. The refresh manager is still enabled and the poll is still scheduled.
    /// </summary>
    internal override async Task ActivateAsync()
    {
        (await _protectionStatisticsClient.GetCurrentStatistics())
            .OnSuccess(a =>
            {
                TotalFilesScanned = a.TotalFilesScanned;
                TotalWebsitesBlocked = a.TotalWebsitesBlocked;
            });

        await _statisticsRefreshManager.Enable();
        // Recomputes the elapsed time at the DbUpdateRefreshInterval from StatisticsOptions, so
        // the display keeps advancing between update events.
        await _scheduler.ExecuteOnStartAndRepeatedly(_statisticsOptions.DbUpdateRefreshInterval, UpdateTimeAgoVirusDbUpdated);
    }

    internal override async Task DeactivateAsync(bool isVisibilityCloseOnly)
    {
        // Disabling the manager stops its refresh timer, and stopping the scheduler ends the
        // elapsed-time polling started in ActivateAsync.
        await _statisticsRefreshManager.Disable();
        _scheduler.Stop();
    }

    #endregion

    private async Task UpdateTimeAgoVirusDbUpdated()
    {
        SetTimeAgoVirusDbUpdated(await GetLastUpdateDate());
    }

    private async Task<DateTime?> GetLastUpdateDate()
    {
        return await _antivirusUpdateManager.GetLastUpdateDateTime();
    }

    /// <summary>
    /// The elapsed time is now minus lastUpdate. For example, a lastUpdate of 10:30 with NowUtc at
    /// 12:00 gives 1 h 30 min. DateTime subtraction ignores Kind, so the result is correct only
    /// when lastUpdate is in UTC.
    /// </summary>
    private void SetTimeAgoVirusDbUpdated(DateTime? lastUpdate)
    {
        if (!lastUpdate.HasValue)
        {
            return;
        }

        TimeAgoVirusDbUpdated = _timeProvider.NowUtc().Subtract(lastUpdate.Value);
    }
}
