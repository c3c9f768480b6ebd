/*
 * Registers the service-restart screen, its two notifications, the status, analytics and routing
 * managers, the restart notifier and the hub connection events in the Autofac container. It
 * returns the builder so registration calls can be chained.
 */
using Autofac;
using Calvelix.Common.Registration;
using Calvelix.Vpn.ServiceRestart.Events;
using Calvelix.Vpn.ServiceRestart.Managers;
using Calvelix.Vpn.ServiceRestart.Notifiers;
using Calvelix.Vpn.ServiceRestart.Notifications;
using Calvelix.Vpn.ServiceRestart.ViewModels;

namespace Calvelix.Vpn.ServiceRestart.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterServiceRestart(this ContainerBuilder builder)
        {
            builder.RegisterViewModel<VpnServiceRestartViewModel>();
            builder.RegisterViewModel<VpnServiceCouldNotRestartNotificationViewModel>();
            builder.RegisterViewModel<VpnServiceStoppedWorkingNotificationViewModel>();
            
            // SingleInstance makes each of these one shared object for the container's lifetime.
            // The notifier below uses the default per-resolve lifetime and is exposed only through
            // its interfaces.
            builder.RegisterType<VpnServiceStatusNotificationManager>().SingleInstance();
            builder.RegisterType<VpnServiceConnectionAnalyticsManager>().SingleInstance();
            builder.RegisterType<VpnServiceDisconnectedRoutingManager>().SingleInstance();
            builder.RegisterType<ServiceRestartNotifier>().AsImplementedInterfaces();
            
            builder.RegisterType<VpnHubConnectionEvents>().SingleInstance();
            
            return builder;
        }
    }
}
