using Autofac;
using Calvelix.Common.Registration;
using Calvelix.Common.StateTracking.Registration;
using Calvelix.Settings.DesignSystem.ViewModels;
using Calvelix.Settings.StateTrackers;
using Calvelix.Settings.StateTrackers.States;
using Calvelix.Settings.ViewModels;
using Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers;
using Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers.States;
using Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

namespace Calvelix.Settings.Registration;

/// <summary>
/// Registers the settings screens, their conductor and the settings state trackers with Autofac.
/// </summary>
public static class RegistrationExtensions
{
    /// <summary>
    /// Returns the same builder so calls can be chained. Any view model that is resolved but not
    /// registered here, or elsewhere, will fail to resolve.
    /// </summary>
    public static ContainerBuilder RegisterSettings(this ContainerBuilder builder)
    {
        builder.RegisterViewModel<EmailScamCheckerSettingsViewModel>();
        builder.RegisterViewModel<AppAppearanceViewModel>();
        builder.RegisterViewModel<AppSettingsViewModel>();
        builder.RegisterViewModel<AutoConnectSettingsViewModel>();
        builder.RegisterViewModel<ChangePasswordViewModel>();
        builder.RegisterViewModel<HelpGuidesViewModel>();
        builder.RegisterViewModel<HelpOptionsViewModel>();
        builder.RegisterViewModel<HelpSettingsViewModel>();
        builder.RegisterViewModel<MyAccountViewModel>();
        builder.RegisterViewModel<MyPlanViewModel>();
        builder.RegisterViewModel<NotificationSettingsViewModel>();
        builder.RegisterViewModel<SendDiagnosticsViewModel>();
        builder.RegisterViewModel<SettingsViewModel>();

        builder.RegisterViewModel<TrustedNetworksMainViewModel>();
        builder.RegisterViewModel<LocationServiceAccessRequestViewModel>();
        builder.RegisterViewModel<NoInternetNotificationViewModel>();
        builder.RegisterViewModel<KillSwitchOnErrorNotificationViewModel>();
        builder.RegisterViewModel<TrustedNetworksListViewModel>();

        builder.RegisterViewModel<DropdownDesignSystemViewModel>();

        // The settings conductor uses its own registration helper, separate from the plain view
        // models.
        builder.RegisterConductorViewModel<SettingsConductorViewModel>();

        // Each state tracker is registered together with the state type it publishes, and the two
        // type arguments must match.
        builder.RegisterStateTracker<TrustedNetworksStateTracker, TrustedNetworksState>();
        builder.RegisterStateTracker<AppSettingsStateTracker, AppSettingsState>();

        return builder;
    }
}
