/*
 * Configures the Autofac container for the VPN Windows service. ConfigureContainer is the single
 * entry point: it mixes direct type registrations with calls to extension methods that group
 * related registrations on the same ContainerBuilder. Private helpers compute executable paths
 * from the AppDomain base directory, the processor architecture and whether the environment is
 * debug. Those paths feed the kill switch exclusions, the firewall manager, the OpenVPN options
 * and the bypasser whitelist. Nothing is constructed while registering; lambda registrations such
 * as the firewall manager and the database run only when first resolved after the container is
 * built.
 */
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Configuration;
using Calvelix.Communication.Internal.Client.NamedPipes;
using Calvelix.Communication.Internal.Contracts;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Options;
using Calvelix.Infrastructure.Diagnostics.Logging;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Messaging;
using Calvelix.Messaging.Logging;
using Calvelix.Messaging.Notifiers;
using Calvelix.Service.Application.DeviceInfo;
using Calvelix.Service.Application.Options;
using Calvelix.Service.Common.Api.Registration;
using Calvelix.Service.Common.Network.Observers;
using Calvelix.Service.Common.PowerProfile.Observers;
using Calvelix.Service.Common.Security.Providers;
using Calvelix.Service.Common.Security.Validators;
using Calvelix.Service.Common.Setup.Registration;
using Calvelix.Service.Constants;
using Calvelix.Service.Features.Authentication.Registration;
using Calvelix.Service.Features.Bypasser.Registration;
using Calvelix.Service.Features.Diagnostics.Registration;
using Calvelix.Service.Features.FeaturesAvailability.Registration;
using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Features.KillSwitch.Hubs;
using Calvelix.Service.Features.LeakProtection.Registration;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.Features.VpnConnection.Registration;
using Calvelix.Service.Features.WebContentBlocker.Registration;
using Calvelix.Service.Firewall;
using Calvelix.Service.Hubs;
using Calvelix.Service.HostingEnvironment.Schedulers;
using Calvelix.Service.Messaging;
using Calvelix.Service.Middlewares;
using Calvelix.Service.Notifiers;
using Calvelix.Service.PhantomDevices;
using Calvelix.Service.Persistence.Migrations;
using Calvelix.Service.ProcessManagers;
using Calvelix.Service.Settings;
using Calvelix.Service.VPN;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.Service.VPN.Wireguard.Registration;
using Calvelix.ServiceContracts.KillSwitch;
using Calvelix.Utilities;
using Calvelix.Utilities.Diagnostics.EventViewer;
using Calvelix.Utilities.Device.DeviceId;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Firewall;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.Scheduling.Registration;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Security.Options;
using Calvelix.Utilities.Security.Providers;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Tasks;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Registration;
using Calvelix.Vpn;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using WindowsDriverProvider = Calvelix.Utilities.OperatingSystem.DriverProvider;
using KillSwitchHub = Calvelix.Service.Features.KillSwitch.Hubs.KillSwitchHub;

namespace Calvelix.Service.Application;

/// <summary>
/// Static and non-generic because its Register helpers are extension methods on ContainerBuilder,
/// which C# allows only in such a class.
/// </summary>
internal static class ContainerProvider
{
    /// <summary>
    /// Passed unchanged as the fourth OpenVpnOptions argument; OpenVpnOptions decides its meaning.
    /// </summary>
    private const string OpenVpnServiceName = "{E96056A3-D393-4129-86FB-C26D36A8CA1D}";
    /// <summary>
    /// Base name without extension; GetOpenVpnExePath appends ".exe" and places it in the
    /// architecture folder under Resources.
    /// </summary>
    private const string OpenVpnExeName = "openvpn";

    /// <summary>
    /// Must run before the container is built. environmentName is used in two ways: it is
    /// registered as an instance, and it is read directly by the path helpers. As a result, debug
    /// or release path choices are fixed when this method runs, not when services are resolved.
    /// </summary>
    public static void ConfigureContainer(ContainerBuilder containerBuilder, IConfiguration configuration, EnvironmentNameProvider environmentName)
    {
        // Registers ServiceOptions; the DependenciesOptions factory in
        // RegisterCertificateAndDependenciesValidators later resolves it to obtain AppDirectory.
        containerBuilder.RegisterServiceOptions(configuration, environmentName);
        containerBuilder.RegisterHostingEnvironment();

        // Exposes the caller's instance under its interfaces. EnvironmentNameProvider is also
        // registered as IEnvironmentNameProvider further down. Under Autofac's
        // last-registration-wins default, a plain resolve of IEnvironmentNameProvider returns that
        // later container-created singleton.
        containerBuilder.RegisterInstance(environmentName).AsImplementedInterfaces();
        containerBuilder.RegisterType<ProcessHelper>().As<IProcessHelper>().SingleInstance();
        containerBuilder.RegisterType<WindowsServiceProvider>().As<IWindowsServiceProvider>().SingleInstance();
        // One registration carrying two services, so KillSwitchHub and IKillSwitchHub resolve to
        // the same singleton object.
        containerBuilder.RegisterType<KillSwitchHub>().AsSelf().As<IKillSwitchHub>().SingleInstance();
        containerBuilder.RegisterType<LogFileManager>().As<ILogFileManager>().SingleInstance();
        containerBuilder.RegisterType<IPv6>().As<Calvelix.ServiceContracts.VPN.IIPv6>().SingleInstance();
        containerBuilder.RegisterDiagnostics();
        containerBuilder.RegisterType<OpenVpnConfig>().As<IOpenVpnConfig>().SingleInstance();
        // Registered only as its concrete type. IOpenVpnConnectionManager is provided by the
        // wrapper on the next line, so consumers of the interface receive the wrapper.
        containerBuilder.RegisterType<OpenVpnConnectionManager>().SingleInstance();
        containerBuilder.RegisterType<OpenVpnConnectionManagerWrapper>().As<IOpenVpnConnectionManager>().SingleInstance();
        containerBuilder.RegisterType<LocalNetwork>().SingleInstance();
        containerBuilder.RegisterType<EnvironmentNameProvider>().As<IEnvironmentNameProvider>().SingleInstance();
        // "appsToExcept" is matched by constructor parameter name. If that parameter is renamed in
        // KillSwitch, the array is no longer bound and Autofac tries to resolve string[] from the
        // container instead. The array is computed once, here.
        containerBuilder.RegisterType<KillSwitch>()
            .WithParameter("appsToExcept", GetAllKillSwitchAppExclusions(environmentName))
            .AsImplementedInterfaces()
            .SingleInstance();
        // The factory runs on first resolution. Off Windows it returns FakeFirewallManager. On
        // Windows it builds FirewallManager from both engines, the five layers and the service's
        // own exe path. Services are derived from the declared IFirewallManager type, not from the
        // concrete class returned.
        containerBuilder.Register<IFirewallManager>(_ => !OperatingSystem.IsWindows() ? new FakeFirewallManager() : new FirewallManager(
                FirewallEngines.DynamicFirewallEngine,
                FirewallLayer.LocalNetworkVisibility,
                FirewallLayer.MaliciousLocalNetworkVisibility,
                FirewallLayer.DnsLeakProtectionLayer,
                FirewallLayer.InterfaceLeakProtectionLayer,
                FirewallEngines.StaticFirewallEngine,
                FirewallLayer.KillSwitchLayer,
                GetSharkServiceExePath()))
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();
        // Built lazily on first resolution, so GetOpenVpnExePath is evaluated then. The loopback
        // address, display string, service-name constant and false are passed positionally and
        // must stay in OpenVpnOptions' constructor order.
        containerBuilder.Register(_ => new OpenVpnOptions(
                GetOpenVpnExePath(),
                "127.0.0.1",
                "OpenVPN Data Channel Offload for Calvelix",
                OpenVpnServiceName,
                false))
            .SingleInstance();
        containerBuilder.RegisterType<WindowsDriverProvider>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<HubClientDispatcher>().AsSelf().SingleInstance();
        containerBuilder.RegisterType<ClientProcessAuthenticationMiddleware>().AsSelf().SingleInstance();
        // InstancePerLifetimeScope gives each lifetime scope its own timer; resolved from the root
        // container, it acts as one root-scoped instance.
        containerBuilder.RegisterType<CountdownTimer>().As<ICountdownTimer>().InstancePerLifetimeScope();
        containerBuilder.RegisterType<TimeProviderObsolete>().As<ITimeProvider>().SingleInstance();
        containerBuilder.RegisterType<Release>().As<IRelease>().SingleInstance();
        // The TypedParameter fills any constructor parameter of type Assembly with this service's
        // own assembly, instead of leaving Autofac to resolve one.
        containerBuilder
            .RegisterType<VpnAssemblyEventMapperProvider>()
            .WithParameter(new TypedParameter(typeof(System.Reflection.Assembly), typeof(ContainerProvider).Assembly))
            .As<IVpnEventMappersProvider>()
            .SingleInstance();
        // No lifetime is specified, so Autofac's default applies: instance per dependency, meaning
        // each resolution or injection creates a new object. The same holds for the other
        // registrations without SingleInstance.
        containerBuilder.RegisterType<KernelProcessPathProvider>().AsImplementedInterfaces();
        containerBuilder.RegisterType<SecureFolderManager>().AsImplementedInterfaces();
        containerBuilder.RegisterType<FileSystemService>().AsImplementedInterfaces();
        containerBuilder.RegisterType<MachineStateObserver>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<ResolverViaAnycast>().AsImplementedInterfaces();
        containerBuilder.RegisterType<RouteManager>().AsImplementedInterfaces();
        containerBuilder.RegisterType<NetworkInterfaceProvider>().AsImplementedInterfaces();
        containerBuilder.RegisterType<NetworkAdapterProvider>().As<INetworkAdapterProvider>();
        containerBuilder.RegisterType<NetworkAdapterHelper>().AsImplementedInterfaces();
        containerBuilder.RegisterType<NetworkAvailabilityChecker>().AsImplementedInterfaces();
        containerBuilder.RegisterType<ProcessStarter>().AsImplementedInterfaces();
        // Startup and stop managers are singletons, so every consumer shares their state.
        containerBuilder.RegisterType<VpnServiceStartupManager>().AsSelf().SingleInstance();
        containerBuilder.RegisterType<VpnServiceStopManager>().AsSelf().SingleInstance();
        containerBuilder.RegisterType<CimEventLogProvider>().AsImplementedInterfaces();
        containerBuilder.RegisterType<TaskStarter>().AsImplementedInterfaces();
        containerBuilder.RegisterType<PingWrapper>().AsImplementedInterfaces();
        containerBuilder.RegisterType<NetworkPinger>().AsImplementedInterfaces();
        containerBuilder.RegisterType<PhantomDevicesRemover>().AsImplementedInterfaces();
        containerBuilder.RegisterType<DeviceInfoProvider>().AsImplementedInterfaces();
        containerBuilder.RegisterType<DeviceIdProvider>().AsImplementedInterfaces();
        // Per-scope like CountdownTimer; separate scopes measure time with separate stopwatches.
        containerBuilder.RegisterType<SystemStopwatch>().As<IStopwatch>().InstancePerLifetimeScope();
        containerBuilder.RegisterType<RegistryProvider>().AsImplementedInterfaces();
        // RegisterInstance shares the one object already created by CreateConfigOptions; it is
        // built now, not on resolution.
        containerBuilder.RegisterInstance(CreateConfigOptions());
        // Each helper returns the builder, which allows chaining. Sentry's event cache sits under
        // CommonApplicationData. On a default Windows install that is
        // C:\ProgramData\Calvelix\EventsCache.
        containerBuilder
            .RegisterAppAnalytics()
            .RegisterAppCenter(configuration, EnvironmentWrapper.IsArm64)
            .RegisterSentry(configuration, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix", "EventsCache"))
            .RegisterMessaging(configuration);
        // Chooses the certificate validators by environment. DependenciesValidator depends on
        // whichever of them is registered.
        containerBuilder.RegisterCertificateAndDependenciesValidators(environmentName);
        containerBuilder.RegisterNamedPipeAuthentication();
        containerBuilder.RegisterNamedPipesCommunication();
        containerBuilder.RegisterWireguard(configuration, environmentName);
        // Leak protection receives the same exclusion list as KillSwitch, computed by a second
        // call with the same inputs.
        containerBuilder.RegisterLeakProtection(configuration, GetAllKillSwitchAppExclusions(environmentName));
        containerBuilder.RegisterCommonSetup(environmentName);
        // The whitelist shares four paths with the kill switch exclusions. It adds the diagnostics
        // app and omits the antivirus service.
        containerBuilder.RegisterBypasser(configuration, environmentName, GetWhitelistedAppPaths(environmentName));
        containerBuilder.RegisterFeaturesAvailability();
        containerBuilder.RegisterPersistence();
        // Registers the migrator and KillSwitchMigration alongside the repositories registered
        // just before.
        containerBuilder.RegisterPersistenceMigrations();
        containerBuilder.RegisterApi(configuration);
        containerBuilder.RegisterAuthentication(configuration);
        containerBuilder.RegisterVpnConnection(configuration);
        containerBuilder.RegisterWebContentBlocker(configuration);
        containerBuilder.RegisterScheduler();
        containerBuilder.RegisterType<NetworkAvailabilityObserver>().AsSelf().SingleInstance();
    }

    /// <summary>
    /// ServiceDirectory is computed once, at registration time. The lambda copies the bound
    /// "Service" options with ServiceDirectory set to this path, so the path comes from the
    /// environment rather than from the configuration value.
    /// </summary>
    private static void RegisterServiceOptions(this ContainerBuilder containerBuilder, IConfiguration configuration, EnvironmentNameProvider environmentName)
    {
        // Debug runs from the build output. Otherwise the path is the application special folder
        // plus "Calvelix".
        var serviceDirectoryPath = environmentName.IsDebug ? AppDomain.CurrentDomain.BaseDirectory : Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), "Calvelix");
        containerBuilder.RegisterOptions<ServiceOptions>(configuration, "Service", p => p with { ServiceDirectory = serviceDirectoryPath });
    }

    /// <summary>
    /// The start-notification manager is a shared singleton; the event log notifier is created per
    /// dependency.
    /// </summary>
    private static void RegisterHostingEnvironment(this ContainerBuilder containerBuilder)
    {
        containerBuilder.RegisterType<VpnServiceStartNotificationManager>().AsSelf().SingleInstance();
        containerBuilder.RegisterType<VpnEventLogNotifier>().AsImplementedInterfaces();
    }

    /// <summary>
    /// Binds MessagingLoggingOptions from the section of the same name. The lambda then sets
    /// IgnoreLoggingForMessages to exactly the two listed VPN connection event types, replacing
    /// anything configured for that property.
    /// </summary>
    private static void RegisterMessaging(this ContainerBuilder containerBuilder, IConfiguration configuration)
    {
        containerBuilder.RegisterOptions<MessagingLoggingOptions>(configuration, "MessagingLoggingOptions", p => p with
        {
            IgnoreLoggingForMessages = new[]
            {
                typeof(Features.VpnConnection.Events.VpnConnectionPauseCountdownChanged),
                typeof(Features.VpnConnection.Events.VpnConnectionNetworkChecked)
            }
        });
        containerBuilder.RegisterType<LoggingMessageHandlingNotifier>().AsImplementedInterfaces();
        // The single shared IEventAggregator. As a singleton it lives in the root scope and
        // outlives any child scope.
        containerBuilder.RegisterType<EventAggregator>()
            .As<IEventAggregator>()
            .SingleInstance();
    }

    /// <summary>
    /// The config folder is the application special folder chosen by EnvironmentWrapper, plus
    /// Calvelix\Configs.
    /// </summary>
    private static ConfigOptions CreateConfigOptions()
    {
        return new ConfigOptions
        {
            ConfigFolderPath = Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), "Calvelix", "Configs"),
        };
    }

    /// <summary>
    /// Both pipe client types are singletons, so all consumers share one client.
    /// </summary>
    private static void RegisterNamedPipesCommunication(this ContainerBuilder containerBuilder)
    {
        containerBuilder.RegisterType<NamedPipeClientWrapper>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<PipeClient>().AsImplementedInterfaces().SingleInstance();
    }

    private static void RegisterNamedPipeAuthentication(this ContainerBuilder containerBuilder)
    {
        // The pipe name is fixed here; every component resolving NamedPipeAuthenticationOptions
        // receives this same instance.
        var authenticationOptions = new NamedPipeAuthenticationOptions("vpn-calvelix-authentication-pipe");
        containerBuilder.RegisterInstance(authenticationOptions).SingleInstance();
        // Service, authenticator and certificate-based authorization provider are singletons; the
        // analytics notifier is created per dependency.
        containerBuilder.RegisterType<AuthenticationService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<NamedPipeAuthenticator>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<ByCertificateNamedPipeAuthorizationProvider>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<AnalyticsAuthenticationNotifier>().AsImplementedInterfaces();
    }

    /// <summary>
    /// Registers dependency-validation options, two dependency providers and a hand-built
    /// DependenciesValidator. It then registers certificate validators that differ between debug
    /// and release.
    /// </summary>
    private static void RegisterCertificateAndDependenciesValidators(this ContainerBuilder containerBuilder, EnvironmentNameProvider environmentName)
    {
        containerBuilder
            .Register(p =>
            {
                // Resolved at runtime. AppDirectory is therefore the build output folder in debug
                // and the special folder plus Calvelix otherwise.
                var options = p.Resolve<ServiceOptions>();
                return new DependenciesOptions { AppDirectory = options.ServiceDirectory };
            })
            .SingleInstance();
        // RegisterType without an As call registers the concrete type only, which is what the
        // Resolve<T> calls below need.
        containerBuilder.RegisterType<StaticVpnDependenciesProvider>();
        containerBuilder.RegisterType<ProcessLoadedDependenciesProvider>();
        // Constructed by hand so the validator gets these exact concrete providers.
        // ICalvelixCertificateValidator comes from whichever branch below ran.
        containerBuilder
            .Register(p => new DependenciesValidator(p.Resolve<IFileSystemService>(),
                p.Resolve<IAnalyticsLogger>(),
                p.Resolve<ICalvelixCertificateValidator>(),
                p.Resolve<StaticVpnDependenciesProvider>(),
                p.Resolve<ProcessLoadedDependenciesProvider>()))
            .AsImplementedInterfaces();

        // Debug registers only EmptyCertificateValidator, so release-only validators cannot be
        // resolved in debug builds.
        if (environmentName.IsDebug)
        {
            containerBuilder.RegisterType<EmptyCertificateValidator>().AsImplementedInterfaces();
        }
        else
        {
            containerBuilder.RegisterType<CalvelixCertificateValidator>().AsImplementedInterfaces();
            containerBuilder.RegisterType<ExtendedValidationCertificateValidator>().AsImplementedInterfaces();
        }
    }

    /// <summary>
    /// Creates one shared LiteDB database and injects it into every repository, using a named
    /// registration and a ResolvedParameter.
    /// </summary>
    private static void RegisterPersistence(this ContainerBuilder containerBuilder)
    {
        // Built once and captured by the factory closure below. The database file is
        // CommonApplicationData\Calvelix\settings.dat, and the password is computed at
        // registration.
        var servicePersistenceOptions = new PersistenceOptions
        {
            DbFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix", "settings.dat"),
            DbPassword = HashProvider.GetHash("LiteDbServiceSettingsStorage"),
            ConnectionCreationRetryCount = 3,
        };

        containerBuilder.RegisterType<DatabaseFactory>().AsImplementedInterfaces();
        // CreateShared runs once, on first resolution. The name keeps this database separate from
        // any unnamed ILiteDatabase registration.
        containerBuilder
            .Register(p => p.Resolve<IDatabaseFactory>().CreateShared(servicePersistenceOptions))
            .Named<LiteDB.ILiteDatabase>("serviceDatabase")
            .SingleInstance();
        // Matches any constructor parameter typed ILiteDatabase and fills it with the named
        // database. This is how each repository below receives the same singleton.
        var dbParameter = new ResolvedParameter(
            (i, _) => i.ParameterType == typeof(LiteDB.ILiteDatabase),
            (_, b) => b.ResolveNamed<LiteDB.ILiteDatabase>("serviceDatabase"));
        // Each repository is a singleton holding the shared database for the container's lifetime.
        containerBuilder.RegisterType<SettingsLegacyRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<ExperimentRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<KillSwitchRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<AuthenticationDataRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<WireGuardKeysRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<AvailableDomainRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<RestrictedModeRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<DeviceInfoRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<ServiceCredentialsRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<DedicatedIpSensitiveDataRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<CleanWebRepository>().WithParameter(dbParameter).AsImplementedInterfaces().SingleInstance();
    }

    private static void RegisterPersistenceMigrations(this ContainerBuilder containerBuilder)
    {
        containerBuilder.RegisterType<DbMigrator>().AsImplementedInterfaces();
        containerBuilder.RegisterType<KillSwitchMigration>().AsImplementedInterfaces();
    }

    /// <summary>
    /// ARM64 is tested first because Is64BitOperatingSystem is also true on ARM64 Windows. For
    /// example, 64-bit x86 Windows with base C:\App\ yields C:\App\Resources\x64.
    /// </summary>
    private static string GetOpenVpnExeDir()
    {
        var architectureDir = EnvironmentWrapper.IsArm64 ? "arm64" : Environment.Is64BitOperatingSystem ? "x64" : "x32";
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", architectureDir);
    }

    /// <summary>
    /// Starts with four paths: OpenVPN, service, app and WireGuard service. Except on ARM64 it
    /// appends the antivirus service path, giving five entries on x64 or x86.
    /// </summary>
    private static string[] GetAllKillSwitchAppExclusions(IEnvironmentNameProvider environmentName)
    {
        var allKillSwitchAppExclusions = new[]
        {
            GetOpenVpnExePath(),
            GetSharkServiceExePath(),
            GetSharkAppExePath(environmentName),
            WireGuardRegistrationExtensions.GetWireGuardServiceExePath(environmentName)
        };
        if (!EnvironmentWrapper.IsArm64)
        {
            // Concat plus ToArray builds a new array; the original four-element array is not
            // modified.
            allKillSwitchAppExclusions = allKillSwitchAppExclusions.Concat(GetAntivirusKillSwitchAppExclusions(environmentName)).ToArray();
        }

        return allKillSwitchAppExclusions;
    }

    private static string GetOpenVpnExePath()
    {
        return Path.Combine(GetOpenVpnExeDir(), OpenVpnExeName + ".exe");
    }

    /// <summary>
    /// The running service's own executable. It is used both as a firewall constructor argument and
    /// as a kill switch exclusion.
    /// </summary>
    private static string GetSharkServiceExePath()
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calvelix.Service.exe");
    }

    /// <summary>
    /// Returns a one-element array so the caller can Concat it onto the exclusion list.
    /// </summary>
    private static string[] GetAntivirusKillSwitchAppExclusions(IEnvironmentNameProvider environmentName)
    {
        // In debug, every "Calvelix.Service" in the base directory becomes
        // "Calvelix.AntivirusService". For example, ...\Calvelix.Service\bin\Debug\ becomes
        // ...\Calvelix.AntivirusService\bin\Debug\.
        var antivirusServiceDirectory = environmentName.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace("Calvelix.Service", "Calvelix.AntivirusService")
            : AppDomain.CurrentDomain.BaseDirectory;
        return new[]
        {
            Path.Combine(antivirusServiceDirectory, "Calvelix.AntivirusService.exe")
        };
    }

    private static string GetSharkAppExePath(IEnvironmentNameProvider environmentName)
    {
        // In debug, String.Replace removes every ".Service" and turns every "bin" into "bin\x64"
        // on a 64-bit OS. For example, ...\Calvelix.Service\bin\Debug\ becomes
        // ...\Calvelix\bin\x64\Debug\. Release uses the service's own directory.
        var sharkAppDirPath = environmentName.IsDebug
            ? (Environment.Is64BitOperatingSystem
                ? AppDomain.CurrentDomain.BaseDirectory.Replace(".Service", string.Empty).Replace("bin", "bin\\x64")
                : AppDomain.CurrentDomain.BaseDirectory.Replace(".Service", string.Empty))
            : AppDomain.CurrentDomain.BaseDirectory;

        // In release this is Calvelix.exe next to Calvelix.Service.exe in the same base directory.
        return Path.Combine(sharkAppDirPath, "Calvelix.exe");
    }

    private static string GetDiagnosticsAppExePath(IEnvironmentNameProvider environmentName)
    {
        // In debug, every ".Service" becomes "Diagnostics". For example, ...\Calvelix.Service\bin\
        // becomes ...\BrivaRia\bin\.
        var diagnosticAppDirPath = environmentName.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace(".Service", "Diagnostics")
            : AppDomain.CurrentDomain.BaseDirectory;

        // Tracing the Replace: ...\Calvelix.Service\bin\Debug\ becomes
        // ...\CalvelixDiagnostics\bin\Debug\, and the file is BrivaRia.exe in that folder. In
        // release it sits in the base directory.
        return Path.Combine(diagnosticAppDirPath, "BrivaRia.exe");
    }

    /// <summary>
    /// Five paths handed to the bypasser. Unlike the kill switch list it does not vary with
    /// architecture.
    /// </summary>
    private static string[] GetWhitelistedAppPaths(IEnvironmentNameProvider environmentName)
    {
        return new[]
        {
            GetSharkAppExePath(environmentName),
            GetSharkServiceExePath(),
            GetDiagnosticsAppExePath(environmentName),
            WireGuardRegistrationExtensions.GetWireGuardServiceExePath(environmentName),
            GetOpenVpnExePath(),
        };
    }
}
