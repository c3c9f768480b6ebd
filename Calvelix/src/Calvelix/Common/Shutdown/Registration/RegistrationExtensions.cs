/*
 * Registers the shutdown and hide managers and the external shutdown notifier as single instances
 * resolved by their own types, and returns the builder so calls can be chained.
 */
using Autofac;
using Calvelix.Common.Shutdown.Managers;
using Calvelix.Common.Shutdown.Notifiers;

namespace Calvelix.Common.Shutdown.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterShutdown(this ContainerBuilder builder)
    {
        builder.RegisterType<ApplicationShutdownProcessManager>().SingleInstance();
        builder.RegisterType<ApplicationHideProcessManager>().SingleInstance();
        builder.RegisterType<ExternalShutdownRequestNotifier>().SingleInstance();

        return builder;
    }
}
