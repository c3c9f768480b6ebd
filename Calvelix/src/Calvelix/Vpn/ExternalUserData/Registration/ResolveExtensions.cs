/*
 * Once the container is built, this resolves the refresh manager, the unsecured data manager and
 * both state trackers so they are constructed up front. The returned instances are discarded.
 */
using Autofac;
using Calvelix.Common.StateTracking;
using Calvelix.Vpn.ExternalUserData.Managers;
using Calvelix.Vpn.ExternalUserData.StateTracker.States;

namespace Calvelix.Vpn.ExternalUserData.Registration;

public static class ResolveExtensions
{
    public static void ResolveExternalUserDataServices(this IContainer container)
    {
        container.Resolve<ExternalUserDataRefreshManager>();
        container.Resolve<Calvelix.VPN.ExternalUserData.Managers.UnsecuredExternalUserDataManager>();
        container.Resolve<IStateTracker<CountryState>>();
        container.Resolve<IStateTracker<IpAddressState>>();
    }
}
