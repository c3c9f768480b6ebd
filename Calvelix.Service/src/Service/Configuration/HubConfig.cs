/*
 * Sets up SignalR for the service. Each hub is resolved once from Autofac and registered with
 * SignalR's global resolver. The default hub request parser is wrapped in an encrypted one, and an
 * authorization module is added to the hub pipeline. SignalR is then mapped with detailed errors
 * enabled, after every resolver registration is in place.
 */
using System;
using Autofac;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using Owin;
using Calvelix.Infrastructure.Communication.Authentication;
using Calvelix.Infrastructure.Communication.SignalR;
using Calvelix.Infrastructure.Communication.SignalR.Pipelines;
using Calvelix.Service.Hubs;
using Calvelix.Service.SplitTunneling;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.Service.VPN.Wireguard;

namespace Calvelix.Service.Configuration
{
    public static class HubConfig
    {
        public static IAppBuilder ConfigureCalvelixHubs(this IAppBuilder app, IContainer container)
        {
            RegisterHub<VpnMessageBridgeHub>(container);
            RegisterHub<AppSplitTunnelHub>(container);
            RegisterHub<IpSplitTunnelHub>(container);
            RegisterHub<CalvelixSettingsHub>(container);
            RegisterHub<OpenVpnConnectionHub>(container);
            RegisterHub<WireguardConnectionHub>(container);
            RegisterHub<PauseVpnHub>(container);

            RegisterEncryptedRequestParser(container);
            // SignalR waits seven days after a connection is lost before it raises a disconnect
            // for it.
            GlobalHost.Configuration.DisconnectTimeout = TimeSpan.FromDays(7);

            GlobalHost.HubPipeline.AddModule(container.Resolve<AuthorizationPipelineModule>());
            
            var config = new HubConfiguration
            {
                EnableDetailedErrors = true,
            };
            
            app.MapSignalR(config);
            return app;
        }

        private static void RegisterHub<THub>(IContainer container) where THub : Hub
        {
            var hub = container.Resolve<THub>();
            // The lambda returns the instance captured here, so SignalR reuses one hub object for
            // every call instead of creating a new one.
            GlobalHost.DependencyResolver.Register(typeof(THub), () => hub);
        }

        private static void RegisterEncryptedRequestParser(IContainer container)
        {
            var authenticationService = container.Resolve<IAuthenticationService>();
            // The current parser must be read before the registration below replaces it, so the
            // encrypted parser wraps the previous parser and not itself.
            var service = (IHubRequestParser)GlobalHost.DependencyResolver.GetService(typeof(IHubRequestParser));
            var encryptedHubRequestParser = new EncryptedHubRequestParser(authenticationService, service);
            GlobalHost.DependencyResolver.Register(typeof(IHubRequestParser), () => encryptedHubRequestParser);
        }
    }
}
