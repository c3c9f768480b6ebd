using Autofac;
using TelleRen.Home.DeepLinks.Actions;
using Calvelix.Common.DeepLinks.Registration;
using TelleRen.Common.DeepLinks.Requirements;
using TelleRen.Home.ViewModels;
using TelleRen.NetProtection.ViewModels;
using TelleRen.ProtectionStatus.ViewModels;
using TelleRen.RealtimeProtection.ViewModels;
using TelleRen.Scheduler.ViewModels;
using TelleRen.Settings.ViewModels;
using TelleRen.VirusDatabase.ViewModels;
using Calvelix.Common.Registration;

namespace TelleRen.Home.Registration;

/// <summary>
/// Autofac registration for the home tab's deep link and its screens.
/// </summary>
public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterAntivirusHome(this ContainerBuilder builder)
    {
        // The link runs only while a user is logged in; otherwise the requirement stops the
        // action.
        builder.RegisterDeepLink<OpenAntivirusAction>("/antivirus-ul")
            .WithRequirement<UserLoggedInRequirement>();

        // The home, its status panel and the settings screens opened from it: each one's panels
        // (its AppScreen properties) are activated and deactivated with it.
        builder.RegisterViewModel<AntivirusHomeViewModel>();
        builder.RegisterViewModel<ProtectionStatusViewModel>();
        builder.RegisterViewModel<AntivirusSettingsViewModel>();
        builder.RegisterViewModel<RealtimeProtectionSettingsViewModel>();
        builder.RegisterViewModel<VirusDatabaseSettingsViewModel>();
        builder.RegisterViewModel<AntivirusUpdateViewModel>();
        builder.RegisterViewModel<NetProtectionSettingsViewModel>();
        builder.RegisterViewModel<ScheduledScansSettingsViewModel>();

        return builder;
    }
}
