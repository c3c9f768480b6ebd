using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using TelleRen.Exclusions.ViewModels;
using TelleRen.ExternalDevices.ViewModels;
using TelleRen.NetProtection.ViewModels;
using TelleRen.Quarantine.ViewModels;
using TelleRen.RealtimeProtection.ViewModels;
using TelleRen.Scheduler.ViewModels;
using TelleRen.VirusDatabase.ViewModels;

namespace TelleRen.Settings.ViewModels;

/// <summary>
/// The antivirus settings screen opened from the protection status: a button for each feature's
/// settings page (the ones AntivirusSettingsView names), the overview of its base class.
/// </summary>
public class AntivirusSettingsViewModel(
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    ExclusionSettingsButtonViewModel exclusionSettingsButtonViewModel,
    ExternalStorageScansSettingsButtonViewModel externalStorageScansSettingsButtonViewModel,
    NetProtectionSettingsButtonViewModel netProtectionSettingsButtonViewModel,
    RealtimeProtectionSettingsButtonViewModel realtimeProtectionSettingsButtonViewModel,
    ScheduledScansSettingsButtonViewModel scheduledScansSettingsButtonViewModel,
    VirusDatabaseSettingsButtonViewModel virusDatabaseSettingsButtonViewModel,
    QuarantineSettingsButtonViewModel quarantineSettingsButtonViewModel)
    : AntivirusSettingsAvRedesignViewModel(eventAggregator, analyticsController, exclusionSettingsButtonViewModel,
        externalStorageScansSettingsButtonViewModel, netProtectionSettingsButtonViewModel,
        realtimeProtectionSettingsButtonViewModel, scheduledScansSettingsButtonViewModel,
        virusDatabaseSettingsButtonViewModel, quarantineSettingsButtonViewModel);
