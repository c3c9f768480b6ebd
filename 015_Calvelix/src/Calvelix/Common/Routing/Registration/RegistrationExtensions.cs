using Autofac;
using Calvelix.Common.Routing.Managers;
using Calvelix.Common.Routing.Services;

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
            
            return builder;
        }
    }
}
