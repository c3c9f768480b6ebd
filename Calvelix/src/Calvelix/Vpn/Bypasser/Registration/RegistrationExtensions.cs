/*
 * Registers the bypasser installation result notifier in Autofac as its own concrete type, with
 * one shared instance.
 */
using Autofac;
using Calvelix.Vpn.Bypasser.ProcessManagers;

namespace Calvelix.Vpn.Bypasser.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterBypasser(this ContainerBuilder container)
    {
        container.RegisterType<BypasserInstallationResultNotificationManager>().AsSelf().SingleInstance();
        return container;
    }
}
