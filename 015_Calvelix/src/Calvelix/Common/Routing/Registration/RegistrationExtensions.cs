using Autofac;
using Calvelix.AlternativeID.ViewModels;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Registration;
using Calvelix.Common.Routing.Managers;
using Calvelix.Common.Routing.Services;
using Calvelix.Features.Alert.ViewModels;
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
            
            return builder;
        }
    }
}
