/*
 * Builds the screen's schedule summary and button text from the enabled scheduled scans. It asks
 * the client for each scan's next run time and keeps the earliest. It then words that scan as
 * quick or full, on today or on a named weekday, with its local time. The text is computed on
 * InitializeAsync and again on every ScanScheduleUpdated event, and the command opens the
 * scheduled scans settings as a modal. When no enabled scan has a next time, the scans-off message
 * and button are shown instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Settings.ViewModels;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Timing;
using Calvelix.Common.Routing.Services;
using Calvelix.Routing.Models;
using TelleRen.Scheduler.ViewModels;

namespace TelleRen.Scan.ViewModels;

public class ScheduledScansInfoViewModel : AppScreen, IHandle<ScanScheduleUpdated>
{
    /// <summary>
    /// The today key takes only the time, while the other-day key takes the weekday translation and
    /// then the time.
    /// </summary>
    private static readonly ScanTranslationKeys _quickScanKeys = new ScanTranslationKeys(
        ScheduledToday: "Antivirus_ManualScans_QuickScanScheduledTodayAtMessageText",
        ScheduledOtherDay: "Antivirus_ManualScans_QuickScanScheduledAtMessageText");
    private static readonly ScanTranslationKeys _fullScanKeys = new ScanTranslationKeys(
        ScheduledToday: "Antivirus_ManualScans_FullScanScheduledTodayAtMessageText",
        ScheduledOtherDay: "Antivirus_ManualScans_FullScanScheduledAtMessageText");
    
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Fixed texts fetched once in the constructor and reused on every refresh.
    /// </summary>
    private readonly ITranslation _scansOffMessageTranslation;
    private readonly ITranslation _scansOffButtonTranslation;
    private readonly ITranslation _checkScheduleButtonTranslation;
    private readonly IAppNavigator _appNavigator;

    /// <summary>
    /// Replaced on each refresh; Set raises the change notification the view binds to when the
    /// value differs.
    /// </summary>
    private ITranslation _scheduledScansInfoTranslation;
    private ITranslation _scheduledScanButtonTranslation;

    public ITranslation ScheduledScansInfoTranslation
    {
        get => _scheduledScansInfoTranslation;
        set => Set(ref _scheduledScansInfoTranslation, value);
    }

    public ITranslation ScheduledScanButtonTranslation
    {
        get => _scheduledScanButtonTranslation;
        set => Set(ref _scheduledScanButtonTranslation, value);
    }

    public IAsyncRelayCommand NavigateToScheduledScansCommand { get; }
    
    public ScheduledScansInfoViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduledScanClient scheduledScanClient,
        ITimeProvider timeProvider,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _scheduledScanClient = scheduledScanClient;
        _timeProvider = timeProvider;
        _appNavigator = appNavigator;
        
        _scansOffMessageTranslation = GetTranslation("Antivirus_ManualScans_ScheduledScansOffMessageText");
        _scansOffButtonTranslation = GetTranslation("Antivirus_ManualScans_ScheduledScansOffButtonText");
        _checkScheduleButtonTranslation = GetTranslation("Antivirus_ManualScans_CheckScansButtonText");

        // AllowConcurrentExecutions keeps CanExecute true while an earlier navigation is still
        // being awaited, so the button stays usable.
        NavigateToScheduledScansCommand = new AsyncRelayCommand(NavigateToScheduledScans, AsyncRelayCommandOptions.AllowConcurrentExecutions);
    }

    public async Task HandleAsync(ScanScheduleUpdated message, CancellationToken cancellationToken)
    {
        await SetScheduledScansTranslation();
    }

    public async Task NavigateToScheduledScans()
    {
        await _appNavigator.OpenScreen<ScheduledScansSettingsViewModel>(RouterType.Modal);
    }

    internal override async Task InitializeAsync()
    {
        await SetScheduledScansTranslation();
    }

    private async Task SetScheduledScansTranslation()
    {
        var soonestScheduledScanWithTime = await GetSoonestScheduledScan();
        // FirstOrDefault on an empty list yields a default tuple (null model, null time) rather
        // than null, so it is the check on the time that catches "no upcoming scans".
        if (soonestScheduledScanWithTime?.Item2 is null)
        {
            ScheduledScansInfoTranslation = _scansOffMessageTranslation;
            ScheduledScanButtonTranslation = _scansOffButtonTranslation;
            return;
        }

        // Any scan type other than Quick gets the full-scan wording.
        var messageKeys = soonestScheduledScanWithTime.Value.Item1.ScanType == ScanType.Quick
            ? _quickScanKeys
            : _fullScanKeys;
        
        // Converted to the local zone before the weekday and HH:mm are read, e.g. 23:30 UTC on a
        // Monday shows as Tuesday 01:30 at UTC+2.
        var scheduledDate = soonestScheduledScanWithTime.Value.Item2.Value.ToLocalTime();
        var scheduledDayInWeek = GetTranslation(scheduledDate.DayOfWeek);

        // The full calendar date is compared, so only a scan on today's date gets the "today" wording.
        var today = _timeProvider.Today();
        // E.g. a quick scan at 14:05 today uses the today key with "14:05"; one at 09:00 next
        // Friday uses the other-day key with the Friday translation and "09:00".
        ScheduledScansInfoTranslation = scheduledDate.Year == today.Year && scheduledDate.Month == today.Month && scheduledDate.Day == today.Day
            ? GetTranslation(messageKeys.ScheduledToday, $"{scheduledDate:HH:mm}")
            : GetTranslation(messageKeys.ScheduledOtherDay, scheduledDayInWeek, $"{scheduledDate:HH:mm}");

        ScheduledScanButtonTranslation = _checkScheduleButtonTranslation;
    }

    private async Task<(ScheduledScanModel, DateTimeOffset?)?> GetSoonestScheduledScan()
    {
        // A result without a value falls back to an empty array, and disabled scans are dropped
        // before any next-time request is made.
        var scheduledScans = (await _scheduledScanClient.GetScheduledScans())
            .GetValueOrDefault(Array.Empty<ScheduledScanModel>())
            .Where(scan => scan.IsEnabled);

        var nextScheduleTimes = new List<(ScheduledScanModel, DateTimeOffset?)>();

        // Next times are requested one scan at a time, each awaited before the next. A scan whose
        // request yields no value is kept with a null time and filtered out below.
        foreach (var scheduledScan in scheduledScans)
        {
            var nextScheduleTime = (await _scheduledScanClient.GetNextScheduleTime(scheduledScan.Id)).GetValueOrDefault(default(DateTimeOffset?));
            nextScheduleTimes.Add((scheduledScan, nextScheduleTime));
        }

        // Ascending order on the remaining times puts the soonest first; on a tie, the scan the
        // client listed first wins, since OrderBy is stable.
        return nextScheduleTimes
            .Where(item => item.Item2.HasValue)
            .OrderBy(item => item.Item2)
            .FirstOrDefault();
    }

    /// <summary>
    /// Weekdays map to their translation keys, and any value outside the seven named days gets an
    /// EmptyTranslation.
    /// </summary>
    private ITranslation GetTranslation(DayOfWeek dayOfWeek)
    {
        return dayOfWeek switch
        {
            DayOfWeek.Monday => GetTranslation("Monday"),
            DayOfWeek.Tuesday => GetTranslation("Tuesday"),
            DayOfWeek.Wednesday => GetTranslation("Wednesday"),
            DayOfWeek.Thursday => GetTranslation("Thursday"),
            DayOfWeek.Friday => GetTranslation("Friday"),
            DayOfWeek.Saturday => GetTranslation("Saturday"),
            DayOfWeek.Sunday => GetTranslation("Sunday"),
            _ => new EmptyTranslation(),
        };
    }

    private record ScanTranslationKeys(string ScheduledToday, string ScheduledOtherDay);
}
