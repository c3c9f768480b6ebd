/*
 * A settings entry that shows one short status for all scheduled scans and opens the scheduled
 * scans settings screen when used. The status is recomputed from the client's current list both
 * when the screen opens and on every ScanScheduleUpdated message. Because of this, it follows
 * changes made elsewhere without keeping its own copy of the schedules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Settings.ViewModels;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Scheduler.ViewModels;

public class ScheduledScansSettingsButtonViewModel : AppScreen, IHandle<ScanScheduleUpdated>
{
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly ITranslation _onTranslation;
    private readonly ITranslation _offTranslation;
    private readonly ITranslation _quickTranslation;
    private readonly ITranslation _fullTranslation;
    private readonly IAppNavigator _appNavigator;

    /// <summary>
    /// Holds one of the four translations prepared in the constructor; Set raises change
    /// notification for the bound view.
    /// </summary>
    private ITranslation _statusTranslation;

    public ScheduledScansSettingsButtonViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduledScanClient scheduledScanClient,
        IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
    {
        _onTranslation = GetTranslation("On");
        _offTranslation = GetTranslation("Off");
        _quickTranslation = GetTranslation("Quick");
        _fullTranslation = GetTranslation("Full");
        _offTranslation = GetTranslation("Off");
        _scheduledScanClient = scheduledScanClient;
        _appNavigator = appNavigator;
    }

    public ITranslation StatusTranslation
    {
        get => _statusTranslation;
        set => Set(ref _statusTranslation, value);
    }

    /// <summary>
    /// The message content is not used; any schedule update triggers a full re-query, so the status
    /// reflects all schedules rather than just the changed one.
    /// </summary>
    public async Task HandleAsync(ScanScheduleUpdated message, CancellationToken cancellationToken)
    {
        StatusTranslation = await GetStatusTranslation();
    }

    public async Task OpenScheduledScansSettings()
    {
        await _appNavigator.OpenScreen<ScheduledScansSettingsViewModel>();
    }

    internal override async Task ScreenOpened()
    {
        StatusTranslation = await GetStatusTranslation();
    }

    private async Task<ITranslation> GetStatusTranslation()
    {
        // A failed request falls back to an empty list, which yields the "Off" status instead of
        // an error. Disabled schedules are dropped before the type checks.
        var scheduledScans = (await _scheduledScanClient.GetScheduledScans())
            .GetValueOrDefault([])
            .Where(a => a.IsEnabled)
            .ToList();

        var hasScheduledFullScheduledScan = scheduledScans.Any(a => a.ScanType == ScanType.Full);
        var hasScheduledQuickScheduledScan = scheduledScans.Any(a => a.ScanType == ScanType.Quick);

        // Both kinds enabled gives "On". For example, an enabled Full scan plus a disabled Quick
        // scan gives "Full", because the Quick one was filtered out above.
        if (hasScheduledQuickScheduledScan && hasScheduledFullScheduledScan)
            return _onTranslation;
        if (hasScheduledQuickScheduledScan)
            return _quickTranslation;
        if (hasScheduledFullScheduledScan)
            return _fullTranslation;

        return _offTranslation;
    }
}
