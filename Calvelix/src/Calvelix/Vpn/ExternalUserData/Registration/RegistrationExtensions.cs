/*
 * Registers the external user data parts with Autofac. The refresh manager, the unsecured data
 * manager and the notifier are single instances, the options are bound from the "ExternalUserData"
 * configuration section, and the country and IP address state trackers are added.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Common.StateTracking.Registration;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Utilities;
using Calvelix.Vpn.ExternalUserData.Managers;
using Calvelix.Vpn.ExternalUserData.StateTracker;
using Calvelix.Vpn.ExternalUserData.StateTracker.States;

namespace Calvelix.Vpn.ExternalUserData.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterExternalUserData(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterType<ExternalUserDataRefreshManager>().AsSelf().SingleInstance();
        builder.RegisterType<Calvelix.VPN.ExternalUserData.Managers.UnsecuredExternalUserDataManager>().SingleInstance();
        // AsImplementedInterfaces is what lets the refresh manager receive this notifier through
        // its IExternalUserDataNotifier constructor parameter. The concrete type itself is not
        // exposed.
        builder.RegisterType<ExternalUserDataNotifier>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterOptions<ExternalUserDataOptions>(configuration, "ExternalUserData");

        builder.RegisterStateTracker<CountryStateTracker, CountryState>();
        builder.RegisterStateTracker<IpAddressStateTracker, IpAddressState>();

        return builder;
    }
}
