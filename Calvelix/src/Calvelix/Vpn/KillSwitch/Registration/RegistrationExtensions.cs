/*
 * Registers the kill-switch notification managers, dialogs, observer and view models with the
 * container.
 */
using Autofac;
using Calvelix.Common.Registration;
using Calvelix.Dialogs.KillSwitch;
using Calvelix.Settings.Observers;
using Calvelix.Settings.ViewModels.Vpn;
using Calvelix.Vpn.KillSwitch.Managers;
using Calvelix.VPN.KillSwitch.Managers;

namespace Calvelix.Vpn.KillSwitch.Registration;

public static class RegistrationExtensions
{
    /// <summary>
    /// Unlike the feature-availability registration, this returns nothing, so it cannot be chained.
    /// </summary>
    public static void RegisterKillSwitch(this ContainerBuilder builder)
    {
        // Both managers are single instances registered as themselves, so one object holds each
        // manager for the whole app.
        builder.RegisterType<NoNetHeaderNotificationManager>().AsSelf().SingleInstance();
        builder.RegisterType<KillSwitchNotificationManager>().AsSelf().SingleInstance();

        // With no lifetime given, Autofac creates a new dialog helper for each dependency that
        // requests it.
        builder.RegisterType<KillSwitchGenericDialogs>();
        builder.RegisterViewModel<KillSwitchNotificationDialogViewModel>();

        builder.RegisterType<KillSwitchObserver>().As<IKillSwitchObserver>().SingleInstance();

        builder.RegisterViewModel<KillSwitchViewModel>();
    }
}
