/*
 * Registers the settings feature with an Autofac container: the screen view models, one conductor
 * view model, two state trackers paired with their state types, and the settings observers. The
 * method returns the same builder it received, so it can be chained with other registration calls.
 * It must run before the container is built, or none of these types can be resolved.
 */
using Autofac;
using Calvelix.Common.Notifications.Testing.ViewModels;
using Calvelix.Common.Registration;
using Calvelix.Common.StateTracking.Registration;
using Calvelix.Settings.DesignSystem.ViewModels;
using Calvelix.Settings.Observers;
using Calvelix.Settings.StateTrackers;
using Calvelix.Settings.StateTrackers.States;
using Calvelix.Settings.ViewModels;
using Calvelix.Settings.ViewModels.Vpn;
using Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers;
using Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers.States;
using Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;
using Calvelix.Subscriptions;

namespace Calvelix.Settings.Registration;

public static class RegistrationExtensions
{
    /// <summary>
    /// Extension method on ContainerBuilder; it only adds registrations and returns the builder
    /// passed in, creating nothing itself.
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
        builder.RegisterViewModel<VpnSettingsViewModel>();
        builder.RegisterViewModel<TestNotificationTriggerViewModel>();

        // The trusted networks screen and its related notification view models are registered the
        // same way as the screens above.
        builder.RegisterViewModel<TrustedNetworksMainViewModel>();
        builder.RegisterViewModel<LocationServiceAccessRequestViewModel>();
        builder.RegisterViewModel<NoInternetNotificationViewModel>();
        builder.RegisterViewModel<KillSwitchOnErrorNotificationViewModel>();
        builder.RegisterViewModel<TrustedNetworksListViewModel>();

        builder.RegisterViewModel<DropdownDesignSystemViewModel>();

        // The conductor goes through its own helper rather than RegisterViewModel, so it is
        // registered differently from the plain screens.
        builder.RegisterConductorViewModel<SettingsConductorViewModel>();

        // Each tracker is registered together with the state record it holds;
        // AppSettingsStateTracker below, for example, starts from an empty AppSettingsState and
        // fills it when AppStarting arrives.
        builder.RegisterStateTracker<TrustedNetworksStateTracker, TrustedNetworksState>();
        builder.RegisterStateTracker<AppSettingsStateTracker, AppSettingsState>();

        // The observers keep the current settings for the screens; each reads its value at startup
        // and follows the change events, so each is one shared instance.
        builder.RegisterType<AppAppearanceObserver>().AsImplementedInterfaces().SingleInstance();
        // AsImplementedInterfaces registers each observer under its interfaces only, so code must
        // resolve it by interface type; asking the container for the concrete observer class would
        // fail.
        builder.RegisterType<CultureObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<AppUpdateObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<AutoConnectObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<AutoStartObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<CleanWebObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<IpRotatorObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<LocalNetworkObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<NoBordersObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<StatusNotificationsObserver>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<SubscriptionObserver>().AsImplementedInterfaces().SingleInstance();

        // Returning the builder lets the caller continue chaining registrations.
        return builder;
    }
}
