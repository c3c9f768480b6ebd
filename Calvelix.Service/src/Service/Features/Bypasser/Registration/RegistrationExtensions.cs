/*
 * Wires the bypasser feature into an Autofac container. The driver wrappers, hubs, routing and
 * split-tunnel services are registered as shared singletons, while the setup runner is created per
 * resolution. A fixed options instance carries the whitelisted application paths. Callers invoke
 * RegisterBypasser once while building the container, and it returns the same builder for
 * chaining.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Service.Features.Bypasser.Driver;
using Calvelix.Service.Features.Bypasser.Hubs;
using Calvelix.Service.Features.Bypasser.Options;
using Calvelix.Service.Features.Bypasser.Routing;
using Calvelix.Service.Features.Bypasser.Setup;
using Calvelix.Service.Features.Bypasser.Splitting;
using Calvelix.Service.Firewall;
using Calvelix.Service.Firewall.Features.SharkDivert;
using Calvelix.SplitTunnel;
using Calvelix.Utilities.Environments;
using AppSplitTunnelHub = Calvelix.Service.Features.Bypasser.Hubs.AppSplitTunnelHub;

namespace Calvelix.Service.Features.Bypasser.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterBypasser(this ContainerBuilder builder,
        IConfiguration configuration,
        IEnvironmentNameProvider environmentProvider,
        string[] whitelistedApps)
    {
        builder.RegisterType<SharkDivert>().AsSelf().As<ISharkDivert>().SingleInstance();
        builder.RegisterType<SplitTunnelDriverMethods>().AsSelf().As<ISplitTunnelDriverMethods>().SingleInstance();
        
        // No lifetime is given, so Autofac's default applies and each resolution of its interfaces
        // gets a new instance.
        builder.RegisterType<ExeBypasserSetup>().AsImplementedInterfaces();
        
        builder.RegisterType<IpSplitTunnelHub>().AsSelf().As<IIpSplitTunnelingHub>().SingleInstance();
        // Registered only under its interface, so the concrete type itself is not resolvable from
        // the container.
        builder.RegisterType<SharkDivertDriver>().As<ISharkDivertDriver>().SingleInstance();
        builder.RegisterType<IpSplitTunneling>().As<IIpSplitTunneling>().SingleInstance();
        builder.RegisterType<IpRoutingManager>().As<IIpRoutingManager>().SingleInstance();
        
        builder.RegisterSplitTunnelOptions(environmentProvider, whitelistedApps);
     
        builder.RegisterType<AppSplitTunnelHub>().AsSelf().As<IAppSplitTunnelHub>().SingleInstance();

        return builder;
    }

    private static void RegisterSplitTunnelOptions(this ContainerBuilder builder,
        IEnvironmentNameProvider environmentNameProvider, string[] whiteListedApps)
    {
        // The driver name is fixed here rather than read from configuration; RegisterInstance
        // makes this one object what every consumer of BypasserOptions receives.
        var bypasserOptions = new BypasserOptions
        {
            DriverName = "SharkDivert",
            WhiteListedAppPaths = whiteListedApps
        };
        builder.RegisterInstance(bypasserOptions);
    }
}
