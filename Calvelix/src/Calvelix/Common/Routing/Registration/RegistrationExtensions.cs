using Autofac;
using Calvelix.AlternativeID.ViewModels;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Registration;
using Calvelix.Common.Routing.Managers;
using Calvelix.Common.Routing.Services;
using Calvelix.Features.Alert.ViewModels;
using Calvelix.Home.ViewModels;
using Calvelix.Locations.ViewModels;
using Calvelix.VPN.Home.ViewModels;

namespace Calvelix.Common.Routing.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterRouting(this ContainerBuilder builder)
        {
            // Single instance so the once-only startup flag is shared by every
            // LocationsInitialized message.
            builder
                .RegisterType<StartupRoutingManager>()
                .SingleInstance();
            
            // Single instance so all callers share one navigation lock.
            builder
                .RegisterType<AppNavigator>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // The conductors of the areas that have no registration of their own; each creates its
            // area's router, and the start creates them all before the first routing.
            builder.RegisterConductorViewModel<VpnConductorViewModel>();
            builder.RegisterConductorViewModel<ModalConductorViewModel>();
            builder.RegisterConductorViewModel<AlternativeIdConductorViewModel>();
            builder.RegisterConductorViewModel<AlertConductorViewModel>();

            // The VPN home's screen, dashboard and location lists, and the alert area's screen:
            // each one's panels (its AppScreen properties) are activated and deactivated with it.
            builder.RegisterViewModel<MainVpnViewModel>();
            builder.RegisterViewModel<VpnDashboardViewModel>();
            builder.RegisterViewModel<VpnConnectionControlViewModel>();
            builder.RegisterViewModel<ConnectionMetricsViewModel>();
            builder.RegisterViewModel<LocationConnectionDisplayViewModel>();
            builder.RegisterViewModel<LocationsBaseViewModel>();
            builder.RegisterViewModel<LocationsListViewModel>();
            builder.RegisterViewModel<LocationSearchViewModel>();
            builder.RegisterViewModel<NoResultsViewModel>();
            builder.RegisterViewModel<NoAlertViewModel>();
            
            return builder;
        }
    }
}
