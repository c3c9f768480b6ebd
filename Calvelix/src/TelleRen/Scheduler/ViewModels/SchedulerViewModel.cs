/*
 * The editor screen for one scheduled scan, used both to create a schedule and to change an
 * existing one. InitializeScheduledScan must run before the screen is used: it loads or builds the
 * model and subscribes to its changes. Every property or day change re-runs Validate, which sets
 * CanSave and asks the client whether another schedule shares the same time. The footer's Save and
 * Cancel both end by going back to the previous screen, with Save first creating or updating
 * through the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using TelleRen.Scheduler.Mappers;
using TelleRen.Scheduler.Models;

namespace TelleRen.Scheduler.ViewModels;

public class SchedulerViewModel : AppScreen, IWithHeader, IWithFooter
{
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly IAppNavigator _appNavigator;
    /// <summary>
    /// IsTimeValid is only read in this class; it is set true on initialise and otherwise changed
    /// from outside, for example by the view.
    /// </summary>
    private bool _isTimeValid;
    private bool _canSave;

    public SchedulerViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduledScanClient scheduledScanClient,
        IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
    {
        _scheduledScanClient = scheduledScanClient;
        _appNavigator = appNavigator;
        // The footer buttons call Save and Cancel; Save checks CanSave itself, so a click while
        // invalid does nothing.
        FooterModel = new()
        {
            PrimaryAction = (GetTranslation("Save"), async () => await Save()),
            SecondaryAction = (GetTranslation("Cancel"), async () => await Cancel()),
        };
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Scheduler_HeaderText")
        };
    }

    public ScheduledScanUiModel ScheduledScan { get; set; }

    public bool IsTimeValid
    {
        get => _isTimeValid;
        set => Set(ref _isTimeValid, value);
    }

    public bool CanSave
    {
        get => _canSave;
        set => Set(ref _canSave, value);
    }

    public NavigationScreenFooterModel FooterModel { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task Cancel()
    {
        await GoBackToSettings();
    }

    public async Task GoBackToSettings()
    {
        await _appNavigator.GoToPreviousScreen();
    }

    public void ToggleFullScan()
    {
        ScheduledScan.ScanType = ScanType.Full;
    }

    public void ToggleQuickScan()
    {
        ScheduledScan.ScanType = ScanType.Quick;
    }

    public async Task InitializeScheduledScan(int? scheduledScanId)
    {
        ScheduledScan = await GetScheduledScan(scheduledScanId);
        // The handlers are attached to this model instance, so every later change to it, including
        // the scan type toggles below, triggers Validate.
        ScheduledScan.Days.CollectionChanged += SelectedDaysChanged;
        ScheduledScan.PropertyChanged += OnScheduledScanPropertyChanged;
        // IsTimeValid must be true before Validate runs, since Validate requires it; an existing
        // schedule starts with CanSave true and is only checked after its first change.
        CanSave = true;
        IsTimeValid = true;

        // A new schedule is checked at once, so a default that collides with another schedule's
        // time starts with Save blocked.
        if (ScheduledScan.IsNew)
            await Validate();
    }

    /// <summary>
    /// The days given to a new schedule, Monday to Friday.
    /// </summary>
    private static readonly IReadOnlyCollection<DayOfWeek> _workDays =
    [
        DayOfWeek.Monday,
        DayOfWeek.Tuesday,
        DayOfWeek.Wednesday,
        DayOfWeek.Thursday,
        DayOfWeek.Friday
    ];

    private async Task Save()
    {
        if (!CanSave) return;
        // IsNew decides between a create request and an update request built from the same UI
        // model.
        if (ScheduledScan.IsNew)
        {
            await _scheduledScanClient.CreateScheduledScan(ScheduledScan.MapToCreateRequest());
        }
        else
        {
            await _scheduledScanClient.UpdateScheduledScan(ScheduledScan.MapToUpdateRequest());
        }

        await GoBackToSettings();
    }

    private async Task<ScheduledScanUiModel> GetScheduledScan(int? scheduledScanId)
    {
        if (!scheduledScanId.HasValue)
            return CreateInitialScheduledScan();

        // A failed or empty lookup falls back to the same default as creating a new schedule.
        var scheduledScan = (await _scheduledScanClient.GetScheduledScan(scheduledScanId.Value)).ValueOrDefault;

        return scheduledScan == null ? CreateInitialScheduledScan() : scheduledScan.MapToUiModel();
    }

    /// <summary>
    /// Event handlers must return void, so Validate's task is awaited inside the handler.
    /// </summary>
    private async void OnScheduledScanPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        await Validate();
    }

    private async void SelectedDaysChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        await Validate();
    }

    private async Task Validate()
    {
        // All four conditions must hold: a scan type other than None, at least one day, a valid
        // time and no other schedule at the same time. The client query runs last, and only when
        // the first three are true.
        CanSave = ScheduledScan.ScanType != ScanType.None &&
                  ScheduledScan.Days.Any() &&
                  IsTimeValid &&
                  !await HasOtherScheduledScansAtTime();
    }

    private async Task<bool> HasOtherScheduledScansAtTime()
    {
        // The schedule's own id is passed so that an existing schedule is not counted as clashing
        // with itself.
        return (await _scheduledScanClient.HasOtherScheduledScansAtTime(
                ScheduledScan.Id,
                ScheduledScan.Hour,
                ScheduledScan.Minute,
                ScheduledScan.Days.ToArray()))
            .ValueOrDefault;
    }

    private static ScheduledScanUiModel CreateInitialScheduledScan()
    {
        // Uses the local time with seconds dropped, so a schedule created at 14:37:52 defaults to
        // 14:37, Quick, on weekdays and enabled.
        var now = DateTimeOffset.Now;
        return new ScheduledScanUiModel
        {
            ScanType = ScanType.Quick,
            Days = _workDays.ToObservableCollection(),
            Time = new TimeSpan(now.Hour, now.Minute, 0),
            IsEnabled = true,
        };
    }
}
