/*
 * A settings screen that lists the scheduled scans, loads the list from the client when opened and
 * keeps each row current from ScanScheduleUpdated messages. Toggling a row calls the client, and
 * disabling one may also show the scheduled scan feedback prompt. Editing and creating share one
 * path: a SchedulerViewModel is fetched from the view model provider and initialised with an id or
 * null before it is navigated to. That editor returns to the previous screen after saving.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.ToastNotifications;
using Calvelix.Utilities;
using System.Linq;
using Calvelix.Infrastructure.Antivirus;
using TelleRen.Scheduler.Mappers;
using TelleRen.Scheduler.Models;

namespace TelleRen.Scheduler.ViewModels;

/// <summary>
/// Lists the scheduled scans and lets the user switch each one on or off, open it for editing or
/// open the editor on a new one.
/// </summary>
public class ScheduledScansViewModel : AppScreen, IHandle<ScanScheduleUpdated>, IWithHeader
{
    private readonly IAntivirusAnalytics _antivirusAnalytics;
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly IFeatureToastNotificationService _featureToastNotificationService;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IAppNavigator _appNavigator;
    /// <summary>
    /// Starts empty so bindings have a collection before ScreenOpened has loaded anything.
    /// </summary>
    private ObservableCollection<ScheduledScanUiModel> _scheduledScans = new();

    public ScheduledScansViewModel(
        IEventAggregator eventAggregator,
        IAntivirusAnalytics antivirusAnalytics,
        IAnalyticsController analyticsController,
        IScheduledScanClient scheduledScanClient,
        IFeatureToastNotificationService toastNotificationService,
        IViewModelProvider viewModelProvider,
        IAppNavigator appNavigator) : base(
        eventAggregator,
        analyticsController)
    {
        _antivirusAnalytics = antivirusAnalytics;
        _scheduledScanClient = scheduledScanClient;
        _featureToastNotificationService = toastNotificationService;
        _viewModelProvider = viewModelProvider;
        _appNavigator = appNavigator;
        HeaderModel = new()
        {
            HeaderText = GetTranslation("Antivirus_Scheduler_ScheduledScan")
        };
    }

    public ObservableCollection<ScheduledScanUiModel> ScheduledScans
    {
        get => _scheduledScans;
        set => Set(ref _scheduledScans, value);
    }

    public Task HandleAsync(ScanScheduleUpdated message, CancellationToken cancellationToken)
    {
        // Updates the matching row in place through UpdateWith; a message for an id not in the
        // list is ignored, so new schedules appear only when ScreenOpened reloads the whole list.
        ScheduledScans.FirstOrDefault(a => a.Id == message.ScheduledScanId)?.UpdateWith(message.MapToUiModel());
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task ToggleScheduledScan(ScheduledScanUiModel scheduledScan, bool enable)
    {
        // Skips the call when the row already has the requested state, so a repeated toggle with
        // the same value sends nothing.
        if (scheduledScan.IsEnabled == enable) return;
        // Cleared to null before the client call; this method never sets it back, and the only
        // shown refresh of the row is HandleAsync applying a ScanScheduleUpdated message.
        scheduledScan.IsEnabled = null;
        if (enable)
        {
            await _scheduledScanClient.EnableScheduledScan(scheduledScan.Id);
        }
        else
        {
            await _scheduledScanClient.DisableScheduledScan(scheduledScan.Id);
            // Disabling also asks the toast service for the feedback prompt, which it shows only
            // if its own conditions allow.
            await _featureToastNotificationService.ShowAntivirusFeatureFeedbackIfNeeded<ScheduledScanFeedbackViewModel>("ScheduledScan");
        }

        // Sent after either client call, with the UI scan type mapped to its contract value and
        // the requested state.
        await _antivirusAnalytics.TriggerScheduledScanToggledEvent(scheduledScan.ScanType.ToContract(), enable);
    }

    public async Task EditSchedule(ScheduledScanUiModel scheduledScan)
    {
        var viewModel = _viewModelProvider.GetForView<SchedulerViewModel>();
        // The editor is initialised before navigation so its ScheduledScan is already loaded, and
        // validated if new, when the screen is shown.
        await viewModel.InitializeScheduledScan(scheduledScan.Id);
        await _appNavigator.OpenScreen(viewModel);
    }

    /// <summary>
    /// With no id the editor starts from a default schedule, which its save creates.
    /// </summary>
    public async Task CreateSchedule()
    {
        var viewModel = _viewModelProvider.GetForView<SchedulerViewModel>();
        await viewModel.InitializeScheduledScan(null);
        await _appNavigator.OpenScreen(viewModel);
    }

    /// <summary>
    /// The list is replaced as a whole only on success; on failure the previous collection, empty
    /// at first, stays shown.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        (await _scheduledScanClient.GetScheduledScans()).OnSuccess(a => ScheduledScans = a.Select(ScheduledScanMapper.MapToUiModel).ToObservableCollection());
    }
}
