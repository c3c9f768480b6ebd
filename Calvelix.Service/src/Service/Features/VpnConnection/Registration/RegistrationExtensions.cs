/*
 * Wires the VPN connection feature into an Autofac container through one public entry that
 * registers options first, then the connector, factories and providers, and then hands off to
 * private helpers for managers, OpenVPN, WireGuard and the composite protocol strategy. Lifetimes
 * differ by type: single instances are shared across the whole container, lifetime-scope ones are
 * created once per scope, and registrations with no lifetime call give a new instance on each
 * resolve.
 */
using System;
using System.IO;
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Service.Features.DedicatedIp.Hubs;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Connectors;
using Calvelix.Service.Features.VpnConnection.Factories;
using Calvelix.Service.Features.VpnConnection.Managers;
using Calvelix.Service.Features.VpnConnection.Observers;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.Features.VpnConnection.Providers;
using Calvelix.Service.Features.VpnConnection.Wireguard;
using Calvelix.Service.Features.VpnConnection.Wireguard.Anycast;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.Features.VpnConnection.Wireguard.Configuration;
using Calvelix.Service.Features.VpnConnection.Wireguard.Detectors;
using Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;
using Calvelix.Utilities;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Windows.Network;

namespace Calvelix.Service.Features.VpnConnection.Registration;

public static class RegistrationExtensions
{
    /// <summary>
    /// Returns the same builder so the call can be chained with other registrations.
    /// </summary>
    public static ContainerBuilder RegisterVpnConnection(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterOptions(configuration);
        // One connector for the container, so every handler asking for the active connection state
        // reads the same object.
        builder.RegisterType<VpnConnector>()
            .AsImplementedInterfaces()
            .SingleInstance();
        builder.RegisterType<VpnConnectionFactory>()
            .AsImplementedInterfaces();
        builder.RegisterType<ProtocolContextFactory>()
            .AsImplementedInterfaces();
        builder.RegisterType<ProtocolFactory>()
            .AsImplementedInterfaces();
        builder.RegisterType<ManualProtocolFactory>()
            .AsImplementedInterfaces();
        builder.RegisterType<DecoratorFactory>()
            .AsImplementedInterfaces();
        // Registered only as its concrete type, so consumers must depend on the class itself, not
        // on an interface.
        builder.RegisterType<VpnConnectionNetworkObserver>()
            .AsSelf()
            .SingleInstance();
        // The qualified name is needed because inside this namespace a bare VpnConnection refers
        // to the namespace, not the class.
        builder.RegisterType<VpnConnection.Connectors.VpnConnection>()
            .AsImplementedInterfaces();

        builder.RegisterType<DedicatedIpStorageHub>()
            .AsImplementedInterfaces();

        // Shared single instance, so byte totals gathered by it are seen by every consumer.
        builder.RegisterType<TransferredDataProvider>().AsImplementedInterfaces().SingleInstance();
        // One checker per lifetime scope rather than one per resolve or one per container.
        builder.RegisterType<NetworkChecker>().AsImplementedInterfaces().InstancePerLifetimeScope();
        
        // These helpers add separate groups of types; if two of them registered the same service,
        // Autofac would use the later registration by default.
        builder.RegisterVpnConnectionManagers();
        builder.RegisterOpenVpn();
        builder.RegisterWireguard();
        builder.RegisterAutomaticProtocol();
        return builder;
    }

    /// <summary>
    /// No As clause is given, so each manager is resolvable only by its own class, and one instance
    /// is kept for the container.
    /// </summary>
    private static void RegisterVpnConnectionManagers(this ContainerBuilder builder)
    {
        builder.RegisterType<TransferredDataResetManager>().SingleInstance();
        builder.RegisterType<VpnErrorAnalyticsManager>().SingleInstance();
        builder.RegisterType<VpnWfpLoggingManager>().SingleInstance();
        builder.RegisterType<OpenVpn.Managers.ServiceCredentialsRefreshManager>().SingleInstance();
    }

    /// <summary>
    /// Each call pairs an options type with the configuration section name it is read from.
    /// </summary>
    private static void RegisterOptions(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterOptions<VpnConnectStrategyOptions>(configuration, "vpnConnectStrategyOptions");
        builder.RegisterOptions<VpnConnectionNetworkOptions>(configuration, "vpnConnectionNetworkOptions");
        builder.RegisterOptions<VpnPauseOptions>(configuration, "vpnPauseOptions");
        builder.RegisterOptions<Calvelix.Service.Features.VpnConnection.OpenVpn.Options.OpenVpnOptions>(configuration, "OpenVpnOptions");
        builder.RegisterOptions<VpnConnectionNetworkCheckerOptions>(configuration, "vpnConnectionNetworkCheckerOptions");
        // WFP log options are not read from configuration; they come from a fixed path built in
        // the helper below.
        RegisterWfpLogOptions(builder);
    }

    private static void RegisterWireguard(this ContainerBuilder builder)
    {
        // Strategies are resolved by concrete type, with a new instance per resolve.
        builder.RegisterType<WireGuardProtocolStrategy>()
            .AsSelf();
        builder.RegisterType<WireguardKeysGenerator>()
            .AsImplementedInterfaces();
        builder.RegisterType<WireguardKeys>()
            .AsImplementedInterfaces();
        // One anycast instance is shared by the container, including the recovery source built
        // below.
        builder.RegisterType<WireguardAnycast>()
            .AsImplementedInterfaces()
            .SingleInstance();
        builder.RegisterType<WireguardConfigurator>()
            .AsImplementedInterfaces();
        builder.RegisterType<EncryptedWireGuardConfigLogger>()
            .AsImplementedInterfaces();

        builder.RegisterType<WireGuardUnexpectedDisconnectDetector>()
            .AsImplementedInterfaces();
        builder.RegisterType<MissingAdapterWireGuardRecovery>()
            .AsSelf();
        builder.RegisterType<KeysRefreshWireGuardRecovery>()
            .AsSelf();
        builder.RegisterType<NewServerWireGuardRecovery>()
            .AsSelf();
        // A hand-written factory lambda, so every interface it resolves must be registered
        // elsewhere in the container, and the three recovery classes must stay registered as self,
        // or resolution fails when the source is first requested.
        builder.Register(p => new WireGuardRecoverySource(
                p.Resolve<IWireguardAnycast>(),
                p.Resolve<INetworkAdapterProvider>(),
                p.Resolve<IWireguardKeys>(),
                p.Resolve<IUnexpectedDisconnectDetector>(),
                p.Resolve<MissingAdapterWireGuardRecovery>(),
                p.Resolve<KeysRefreshWireGuardRecovery>(),
                p.Resolve<NewServerWireGuardRecovery>()))
            .AsImplementedInterfaces()
            .InstancePerLifetimeScope();
    }


    private static void RegisterOpenVpn(this ContainerBuilder builder)
    {
        builder.RegisterType<OpenVpnLocationStrategy>()
            .AsSelf();
        builder.RegisterType<OpenVpnManualLocationStrategy>()
            .AsSelf();
        // Single instance, so every consumer of its interfaces gets the same provider object.
        builder.RegisterType<ServiceCredentialsProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    private static void RegisterWfpLogOptions(this ContainerBuilder containerBuilder)
    {
        // On a default Windows install this gives C:\ProgramData\Calvelix\wfpFilters.xml, computed
        // once at registration.
        var logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix", "wfpFilters.xml");
        // The lambda captures the path computed above and, being a single instance, hands out one
        // options object.
        containerBuilder
            .Register(_ => new WfpLogOptions
            {
                LogFilePath = logFilePath
            })
            .AsSelf()
            .SingleInstance();
    }


    /// <summary>
    /// The composite strategy is resolved by its concrete type, with a new instance per resolve.
    /// </summary>
    private static void RegisterAutomaticProtocol(this ContainerBuilder builder)
    {
        builder.RegisterType<CompositeProtocolStrategy>()
            .AsSelf();
    }
}
