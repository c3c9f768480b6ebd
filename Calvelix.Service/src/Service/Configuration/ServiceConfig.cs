/*
 * Starts the service's background components and then publishes a VpnServiceStarted event through
 * the event aggregator. The named-pipe authenticator is started explicitly, and three other
 * components are resolved from the container.
 */
using System.Threading;
using Autofac;
using NLog;
using Owin;
using Calvelix.Infrastructure.Communication.Authentication;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication;
using Calvelix.Messaging;
using Calvelix.ServiceContracts;
using Calvelix.Service.Messaging;
using Calvelix.Service.VPN.Wireguard;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.Service.Hubs;
using Calvelix.Service.Middlewares;

namespace Calvelix.Service.Configuration
{
    public static class ServiceConfig
    {
        public static IAppBuilder StartCalvelixServices(this IAppBuilder app, IContainer container)
        {
            var messages = container.Resolve<IEventAggregator>();
            
            container.Resolve<NamedPipeAuthenticator>().Start();
            // The returned instances are discarded, so these calls only make the container create
            // the objects.
            container.Resolve<ApplicationEventPublisher>();
            container.Resolve<AuthenticationContextCleanUpManager>();
            container.Resolve<WireGuardErrorRelay>();

            messages.PublishAsync(new VpnServiceStarted(), default(CancellationToken));

            return app;
        }
    }
}
