/*
 * Registers the location settings service under its implemented interfaces and the status notifier
 * as one shared instance, then returns the builder for chaining.
 */
using Autofac;
using Calvelix.Features.VPN.AutoConnect.TrustedNetworks;

namespace Calvelix.Features.VPN.AutoConnect.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterAutoConnect(this ContainerBuilder builder)
    {
        builder.RegisterType<LocationSettingsService>().AsImplementedInterfaces();

        builder.RegisterType<LocationSettingsStatusNotifier>()
            .AsSelf()
            .SingleInstance();
        return builder;
    }
}
