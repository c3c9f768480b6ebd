/*
 * Registers the experiment synchronization manager and the VPN feature client as single shared
 * instances.
 */
using Autofac;
using Calvelix.Infrastructure.Features.FeatureAvailability;
using Calvelix.Vpn.FeatureAvailability.Managers;

namespace Calvelix.Vpn.FeatureAvailability.Registration;

public static class RegistrationExtensions
{
    /// <summary>
    /// Returns the builder so registrations can be chained.
    /// </summary>
    public static ContainerBuilder RegisterFeatureAvailability(this ContainerBuilder builder)
    {
        builder.RegisterType<VpnExperimentsSynchronizationManager>().SingleInstance();
        builder.RegisterType<VpnFeatureClient>().AsImplementedInterfaces().SingleInstance();

        return builder;
    }
}
