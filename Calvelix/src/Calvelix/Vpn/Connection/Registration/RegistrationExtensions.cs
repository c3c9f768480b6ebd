/*
 * Autofac registration for the connection area. Three managers are registered as singletons that
 * resolve by their own concrete type. The metrics display options are bound from configuration
 * through the RegisterOptions helper, using the section name the options record declares.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities;
using Calvelix.Vpn.Connection.Managers;
using Calvelix.Vpn.Connection.Options;
using Calvelix.VPN.Connection.Managers;

namespace Calvelix.Vpn.Connection.Registration;

public static class RegistrationExtensions
{
    public static void RegisterConnection(this ContainerBuilder builder, IConfiguration configuration)
    {
        // AsSelf exposes only the concrete type, so consumers must depend on the class itself
        // rather than an interface.
        builder.RegisterType<NoNetAnalyticManager>()
            .AsSelf()
            .SingleInstance();
        builder.RegisterType<VpnConnectionNotificationManager>()
            .AsSelf()
            .SingleInstance();
        builder.RegisterType<VpnConnectionRatingDisplayManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterOptions<VpnConnectionMetricsDisplayOptions>(
            configuration,
            VpnConnectionMetricsDisplayOptions.SectionName
        );
    }
}
