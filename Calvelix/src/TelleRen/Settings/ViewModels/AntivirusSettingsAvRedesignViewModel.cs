/*
 * Antivirus settings screen that gathers seven injected settings-button view models and exposes
 * each one as a read-only property for the view to bind to. When the screen opens, it calls
 * ScreenOpened on all seven and waits on the returned tasks together, so their asynchronous work
 * can overlap instead of running one after another. The header model is built on first read, and
 * the same instance is returned afterwards.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using TelleRen.Exclusions.ViewModels;
using TelleRen.ExternalDevices.ViewModels;
using TelleRen.NetProtection.ViewModels;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Scheduler.ViewModels;
using TelleRen.VirusDatabase.ViewModels;
using TelleRen.RealtimeProtection.ViewModels;

namespace TelleRen.Settings.ViewModels;

public class AntivirusSettingsAvRedesignViewModel(
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    ExclusionSettingsButtonViewModel exclusionSettingsButtonViewModel,
    ExternalStorageScansSettingsButtonViewModel externalStorageScansSettingsButtonViewModel,
    NetProtectionSettingsButtonViewModel netProtectionSettingsButtonViewModel,
    RealtimeProtectionSettingsButtonViewModel realtimeProtectionSettingsButtonViewModel,
    ScheduledScansSettingsButtonViewModel scheduledScansSettingsButtonViewModel,
    VirusDatabaseSettingsButtonViewModel virusDatabaseSettingsButtonViewModel,
    QuarantineSettingsButtonViewModel quarantineSettingsButtonViewModel)
    : AppScreen(eventAggregator, analyticsController), IWithHeader
{
    public ExclusionSettingsButtonViewModel ExclusionSettingsButtonViewModel { get; } = exclusionSettingsButtonViewModel;
    public ExternalStorageScansSettingsButtonViewModel ExternalStorageScansSettingsButtonViewModel { get; } = externalStorageScansSettingsButtonViewModel;
    public NetProtectionSettingsButtonViewModel NetProtectionSettingsButtonViewModel { get; } = netProtectionSettingsButtonViewModel;
    public RealtimeProtectionSettingsButtonViewModel RealtimeProtectionSettingsButtonViewModel { get; } = realtimeProtectionSettingsButtonViewModel;
    public ScheduledScansSettingsButtonViewModel ScheduledScansSettingsButtonViewModel { get; } = scheduledScansSettingsButtonViewModel;
    public VirusDatabaseSettingsButtonViewModel VirusDatabaseSettingsButtonViewModel { get; } = virusDatabaseSettingsButtonViewModel;
    public QuarantineSettingsButtonViewModel QuarantineSettingsButtonViewModel { get; } = quarantineSettingsButtonViewModel;

    /// <summary>
    /// Uses the field keyword: the header is created on the first get and cached in the backing
    /// field, so GetTranslation runs only once per instance.
    /// </summary>
    public NavigationScreenHeaderModel HeaderModel => field ??= new()
    {
        HeaderText = GetTranslation("AntivirusSettings_HeaderText")
    };

    internal override async Task ScreenOpened()
    {
        // Each ScreenOpened call starts in argument order, and WhenAll then waits for all seven.
        // If any of them fails, the await still waits for the rest and then throws the first
        // exception, so one failing button does not cut short the others' work.
        await Task.WhenAll(
            ExclusionSettingsButtonViewModel.ScreenOpened(),
            ExternalStorageScansSettingsButtonViewModel.ScreenOpened(),
            NetProtectionSettingsButtonViewModel.ScreenOpened(),
            RealtimeProtectionSettingsButtonViewModel.ScreenOpened(),
            ScheduledScansSettingsButtonViewModel.ScreenOpened(),
            VirusDatabaseSettingsButtonViewModel.ScreenOpened(),
            QuarantineSettingsButtonViewModel.ScreenOpened());
    }
}
