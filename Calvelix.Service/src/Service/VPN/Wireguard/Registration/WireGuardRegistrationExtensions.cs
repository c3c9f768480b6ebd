/*
 * Registers the WireGuard service and its wrappers, configuration and status components, the
 * connection detector, the bound WireguardOptions and the event-log types in an Autofac container.
 * The service executable and devcon.exe paths are built from the application base directory, with
 * a separate layout in debug.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.VPN.Wireguard.Formatters;
using Calvelix.Service.VPN.Wireguard.Managers;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Service.VPN.Wireguard.Service;
using Calvelix.Service.VPN.Wireguard.Service.Native;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using static Calvelix.Utilities.RegistrationExtensions;

namespace Calvelix.Service.VPN.Wireguard.Registration;

public static class WireGuardRegistrationExtensions
{
    public static void RegisterWireguard(
        this ContainerBuilder builder,
        IConfiguration configuration,
        IEnvironmentNameProvider environmentNameProvider
    )
    {
        // Autofac fills "servicePath" by constructor parameter name, so renaming that parameter in
        // WireGuardService leaves it unfilled.
        builder.RegisterType<WireGuardService>()
            .WithParameter("servicePath", GetWireGuardServiceExePath(environmentNameProvider))
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ServiceNativeMethodsWrapper>()
            .AsImplementedInterfaces();
        builder.RegisterType<MarshalErrorProvider>()
            .AsImplementedInterfaces();
        builder.RegisterType<EnvironmentWrapper>().AsImplementedInterfaces();
        builder.RegisterWireguardComponents();

        builder.RegisterType<WireguardConnectionDetector>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // The options are built once while the container is configured, then registered as one
        // fixed shared instance.
        builder.RegisterInstance(CreateWireguardOptions(builder, configuration, environmentNameProvider))
            .AsSelf().As<WireguardOptions>()
            .SingleInstance();

        builder.RegisterType<EventLogsFormatter>().AsImplementedInterfaces();
        builder.RegisterOptions<EventLogsCollectionOptions>(configuration, EventLogsCollectionOptions.ConfigurationSection);
        builder.RegisterType<LatestEventLogCollectionManager>().AsSelf().SingleInstance();
    }

    public static string GetWireGuardServiceExePath(IEnvironmentNameProvider environmentNameProvider)
    {
        // In debug, ".Service" becomes ".WireguardService", e.g. \Calvelix.Service\bin\ becomes
        // \Calvelix.WireguardService\bin\; Replace changes every occurrence.
        if (environmentNameProvider.IsDebug)
        {
            return Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory.Replace(".Service", ".WireguardService"),
                "Calvelix.WireguardService.exe");
        }

        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calvelix.WireGuardService.exe");
    }

    private static void RegisterWireguardComponents(this ContainerBuilder builder)
    {
        // Per lifetime scope, unlike the singletons above, so each scope gets its own instance.
        builder.RegisterType<WireGuardConfiguration>().AsImplementedInterfaces().InstancePerLifetimeScope();
        builder.RegisterType<WireguardStatusChecker>().AsImplementedInterfaces().InstancePerLifetimeScope();
    }

    private static WireguardOptions CreateWireguardOptions(
        ContainerBuilder builder,
        IConfiguration configuration,
        IEnvironmentNameProvider environmentNameProvider
    )
    {
        // The lambda returns a copy of the bound record whose DevConPath is set from
        // GetDevconPath, computed at runtime.
        return builder.RegisterOptions<WireguardOptions>(
            configuration,
            WireguardOptions.ConfigurationSection,
            x => x with { DevConPath = GetDevconPath(environmentNameProvider) }
        );
    }

    private static string GetDevconPath(IEnvironmentNameProvider environmentNameProvider)
    {
        var resourceFolderBasedOnOperationSystem =
            EnvironmentWrapper.GetResourceFolderNameBasedOnOperationSystem();

        // In debug, ".Vpn.Setup" is swapped for ".Service", so a setup project's output folder
        // points at the service project's Resources folder.
        if (environmentNameProvider.IsDebug)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory
                    .Replace(".Vpn.Setup", ".Service"),
                "Resources",
                resourceFolderBasedOnOperationSystem.Replace("x86", "x32"),
                "devcon.exe");
        }

        // In both branches, every "x86" in the resource folder name becomes "x32".
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "Resources",
            resourceFolderBasedOnOperationSystem.Replace("x86", "x32"),
            "devcon.exe");
    }
}
