/*
 * Builds the Autofac container for the antivirus service. ConfigureContainer first computes the
 * option records that depend on the build mode and the install layout, and registers them as
 * instances. It then calls feature-specific registration methods: some are private extensions
 * further down, others are imported from the referenced libraries. An EnvironmentNameProvider
 * created before the container exists decides between build-output paths and installed paths.
 * ServiceOptions, produced first, feeds the database, webcam driver, setup, context menu and
 * analytics paths. Components registered with SingleInstance are shared; the rest are created once
 * per resolve, and registration lambdas run only when something is resolved later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autofac;
using Microsoft.Extensions.Configuration;
using NLog;
using Calvelix.AntivirusService.Connection.Hubs.Dispatchers;
using Calvelix.AntivirusService.Connection.Middlewares;
using Calvelix.AntivirusService.Connection.Rules;
using Calvelix.AntivirusService.Connection.Rules.Options;
using Calvelix.AntivirusService.Features.Exclusions.ProcessManagers;
using Calvelix.AntivirusService.Features.EngineConnection.Registration;
using Calvelix.AntivirusService.Features.ExternalDevices.Registration;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Hubs;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;
using Calvelix.AntivirusService.Features.InternetAvailability.Registration;
using Calvelix.AntivirusService.Features.Setup.Managers;
using Calvelix.AntivirusService.Features.Setup.Options;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Registration;
using Calvelix.AntivirusService.Features.NetProtection.Registration;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Reporters;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Registration;
using Calvelix.AntivirusService.Features.ProtectionHistory.Registration;
using Calvelix.AntivirusService.Features.ProtectionStatistics.Hubs;
using Calvelix.AntivirusService.Features.NetProtection.Publishers;
using Calvelix.AntivirusService.Features.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Features.ProtectionStatus.Managers;
using Calvelix.AntivirusService.Features.ProtectionStatus.Options;
using Calvelix.AntivirusService.Features.ProtectionStatus.Updaters;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Managers;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Options;
using Calvelix.AntivirusService.Features.Scanning.Options;
using Calvelix.AntivirusService.Features.Scanning.ProcessManagers;
using Calvelix.AntivirusService.Features.ScheduledScans.Registration;
using Calvelix.AntivirusService.Features.Subscription.Options;
using Calvelix.AntivirusService.Features.Subscription.ProcessManagers;
using Calvelix.AntivirusService.Features.Update.Hubs;
using Calvelix.AntivirusService.Features.Update.Options;
using Calvelix.AntivirusService.Features.Update.Services;
using Calvelix.AntivirusService.Features.WebcamProtection.Options;
using Calvelix.AntivirusService.Common.Time;
using Calvelix.AntivirusService.Common.Security.Providers;
using Calvelix.AntivirusService.Common.Security.Validators;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.AntivirusService.Features.License.Options;
using Calvelix.AntivirusService.Features.Quarantine.Options;
using Calvelix.AntivirusService.Features.Quarantine.Controllers;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.AntivirusService.Features.Update.Managers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Registration;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;
using Calvelix.AntivirusService.Features.Scanning;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.Features.Scanning.Registration;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.AntivirusService.Features.Settings.ProcessManagers;
using Calvelix.AntivirusService.Features.Setup.Hubs;
using Calvelix.AntivirusService.Features.Localization.Hubs;
using Calvelix.AntivirusService.Features.Localization.Services;
using Calvelix.AntivirusService.Features.Localization.ProcessManagers;
using Calvelix.AntivirusService.Features.WebcamProtection.Setup.Options;
using Calvelix.AntivirusService.Features.WebcamProtection.Logging.Options;
using Calvelix.AntivirusService.Messaging;
using Calvelix.AntivirusService.Messaging.Notifiers;
using Calvelix.AntivirusService.Messaging.Scheduling;
using TelleRen.Core.Registration;
using Calvelix.API.Extensions;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Options;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Options;
using Calvelix.Messaging;
using Calvelix.Messaging.Logging;
using Calvelix.Messaging.Notifiers;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Registration;
using Calvelix.Utilities.ContextMenu.Options;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Network.Sockets;
using Calvelix.Utilities.Resources;
using Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions;
using Calvelix.Utilities.Scheduling.Registration;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Tasks;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Network;
using Calvelix.Utilities.Windows.Registration;
using Calvelix.Utilities.Windows.UserApps.Registration;

namespace Calvelix.AntivirusService.Configuration;

public static class ContainerConfig
{
    /// <summary>
    /// Entry point called on the host's ContainerBuilder. Options are computed as plain values
    /// before any registration because several registration methods need their concrete paths at
    /// registration time, not at resolve time; avCoreOptions, for example, is passed into the
    /// engine connection and endpoint protection registrations. Configuration keys read with
    /// GetValue fall back to zero when missing, so a missing interval key yields TimeSpan.Zero
    /// instead of an error.
    /// </summary>
    public static void ConfigureContainer(this ContainerBuilder builder,
        IConfiguration configuration)
    {
        _logger.Trace("Building container");

        // Created directly because no container exists yet to resolve it from. Its IsDebug flag
        // picks between build-output and installed paths in every path helper below. The type
        // registered further down as IEnvironmentNameProvider is a separate instance created by
        // the container.
        var environmentNameProvider = new EnvironmentNameProvider();

        // ServiceOptions must be built first. The core options and the persistence options read
        // its directories and database path, and later registrations receive it as an argument.
        var serviceOptions = CreateServiceOptions(configuration, environmentNameProvider);
        var avCoreOptions = CreateAntivirusCoreOptions(serviceOptions, environmentNameProvider);
        var persistenceOptions = CreatePersistenceOptions(serviceOptions);
        var subscriptionOptions = CreateSubscriptionOptions(configuration);
        var threatOptions = CreateThreatOptions(configuration);

        builder.RegisterInstance(serviceOptions)
            .SingleInstance();

        builder.RegisterInstance(avCoreOptions)
            .SingleInstance();

        builder.RegisterInstance(persistenceOptions)
            .SingleInstance();

        // The section key comes from nameof, so renaming the options class also changes the
        // configuration section it binds to.
        builder.RegisterOptions<AntivirusLicenseOptions>(configuration, nameof(AntivirusLicenseOptions));

        builder.RegisterInstance(subscriptionOptions)
            .SingleInstance();

        builder.RegisterInstance(threatOptions)
            .SingleInstance();

        // Registers the event aggregator and the message-handling notifier chain that the feature
        // components publish through.
        builder.RegisterMessagingComponents(configuration);

        // Registered without SingleInstance, so every resolve of IEnvironment creates a new
        // wrapper. The static EnvironmentWrapper.IsArm64 used below during registration does not
        // go through this registration.
        builder.RegisterType<EnvironmentWrapper>()
            .As<IEnvironment>();

        builder.RegisterType<ProcessHelper>()
            .As<IProcessHelper>()
            .SingleInstance();

        builder.RegisterType<ThreatBuilder>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ThreatsRemover>()
            .As<IThreatsRemover>()
            .SingleInstance();

        builder.RegisterType<ThreatsRestorer>()
            .As<IThreatsRestorer>()
            .SingleInstance();

        builder.RegisterType<UpdaterEventsPublisher>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<RealtimeProtectionEventsPublisher>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<QuarantineEventsPublisher>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<NetProtectionEventsPublisher>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ProtectionStatisticsReportingManager>()
            .AsSelf()
            .SingleInstance();

        // Neither the TCP client wrapper nor its factory is a singleton, so each consumer receives
        // its own instance, and a new client is created on every resolve.
        builder.RegisterType<TcpClientWrapper>()
            .AsImplementedInterfaces();

        builder.RegisterType<TcpClientFactory>()
            .AsImplementedInterfaces();

        builder.RegisterType<EventSchedulerFactory>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<FileSystemService>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // With no As clause Autofac exposes the type only as itself. Consumers must depend on
        // ScanAbortManager and HangingScanDetector directly, not on an interface.
        builder.RegisterType<ScanAbortManager>()
            .SingleInstance();

        builder.RegisterType<HangingScanDetector>()
            .SingleInstance();

        // Takes the environment provider because debug builds swap the real certificate validators
        // for an empty one.
        builder.RegisterCertificateAndDependenciesValidators(environmentNameProvider);

        // Binds the "Scan" configuration section. The key here is a literal, not nameof.
        builder.RegisterOptions<ScanOptions>(configuration, "Scan");

        builder.RegisterType<Awaiter>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // One registration exposed as both its own type and its interfaces, so with SingleInstance
        // all of these services share the same ScanStarter object. ScanDataResolver below follows
        // the same pattern.
        builder.RegisterType<ScanStarter>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ScanDataResolver>()
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusSubscriptionExpirationHandler>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<TimeProviderObsolete>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TaskStarter>()
            .AsImplementedInterfaces();

        // The TypedParameter fills any constructor parameter of type Assembly.
        // GetExecutingAssembly returns the assembly that holds this code, so resources are read
        // from the service's own assembly.
        builder.RegisterType<AssemblyResourceProvider>()
            .AsImplementedInterfaces()
            .WithParameter(new TypedParameter(typeof(Assembly), Assembly.GetExecutingAssembly()));

        builder.RegisterType<AntivirusSubscriptionExpirationInfoProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AutoDeleteController>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<UnremovableThreatDetector>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ServiceSettingsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Release>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // Realtime protection and scheduled scans register their own components from configuration
        // through imported extensions.
        builder.RegisterRealtimeProtection(configuration);
        builder.RegisterScheduledScans(configuration);

        builder.RegisterReporting();

        builder.RegisterType<WmiProcessProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<KernelProcessPathProvider>()
            .AsImplementedInterfaces();

        builder.RegisterType<EnvironmentNameProvider>()
            .As<IEnvironmentNameProvider>()
            .SingleInstance();

        builder.RegisterType<ClientProcessAuthenticationMiddleware>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<HubClientDispatcher>()
            .AsImplementedInterfaces();

        builder.RegisterType<MessageBridgeDispatcher>()
            .AsSelf()
            .SingleInstance();

        // WithParameter with a name matches the constructor parameter called assemblyToScan.
        // Renaming that parameter in the provider would stop the value from being supplied. The
        // assembly is the one containing RealtimeProtectionChangedMapper.
        builder.RegisterType<AssemblyEventMapperProvider>()
            .AsImplementedInterfaces()
            .WithParameter("assemblyToScan", typeof(RealtimeProtectionChangedMapper).Assembly)
            .SingleInstance();

        // Registers the Quartz job together with its data type. DayChangedNotifierStarter is a
        // separate singleton registered alongside it.
        builder.RegisterScheduledJob<NotifyDayChangedJob, NotifyDayChangedJobData>();
        builder.RegisterType<DayChangedNotifierStarter>()
            .AsSelf()
            .SingleInstance();

        // The engine connection gets the computed core options directly, because their paths are
        // needed while registering, before the container can resolve the registered instance.
        builder.RegisterEngineConnection(configuration, avCoreOptions);
        builder.RegisterHostingEnvironment();
        builder.RegisterProtectionStatus(configuration);
        builder.RegisterProtectionStatistics();
        builder.RegisterUpdate(configuration);

        builder.RegisterPersistence();

        // Webcam protection needs ServiceOptions for its driver directory and the environment
        // provider for the debug path of the setup executable.
        builder.RegisterWebcamProtection(serviceOptions, configuration, environmentNameProvider);

        builder.RegisterMemoryCache();

        builder.RegisterNamedPipeAuthentication();

        builder.RegisterInfrastructure();
        // The architecture flag is read once here and selects which installer download address is
        // registered.
        builder.RegisterSetup(configuration, serviceOptions, EnvironmentWrapper.IsArm64);
        builder.RegisterWsc();
        // Forwards the computed install, data, UI, CAC and service process paths to the imported
        // endpoint protection registration.
        builder.RegisterEndPointProtection(configuration, serviceOptions, avCoreOptions, environmentNameProvider);
        builder.RegisterContextMenu(environmentNameProvider, serviceOptions);
        builder.RegisterQuarantine(configuration);
        builder.RegisterFeature();
        // Analytics events are cached under the machine-wide data directory, in
        // "<data>\Calvelix\EventsCache".
        builder.RegisterAppAnalytics()
            .RegisterAppCenter(configuration, EnvironmentWrapper.IsArm64)
            .RegisterSentry(configuration, Path.Combine(serviceOptions.ServiceDataDirectory, "EventsCache"));
        builder.RegisterNetProtection(serviceOptions, configuration);
        builder.RegisterLicense();
        builder.RegisterLocalization();
        builder.RegisterExclusions();
        builder.RegisterPerformanceMonitoring(configuration);
        builder.RegisterNetProtectionMalwareMonitoring(configuration);
        builder.RegisterExternalDevices();
        builder.RegisterMessagingRules();
        builder.RegisterManualScan(configuration);
        builder.RegisterCommon();
        builder.RegisterProtectionHistory(configuration);

        // The HTTP client, scheduler, proxy monitoring and internet availability checks are
        // registered last. The last registration of a service is the one Autofac returns for a
        // single resolve, so anything registered here takes precedence over an earlier
        // registration of the same service.
        builder.RegisterHttpClient(configuration);
        builder.RegisterScheduler();
        builder.RegisterProxyMonitoring(configuration);
        builder.RegisterInternetAvailabilityChecking(configuration);
    }

    /// <summary>
    /// Registers one shared HttpClient, built by a factory from the logging and exception handlers,
    /// plus its options. The handlers are per-dependency registrations, so each resolve of them
    /// creates a new instance. Because the client itself is a singleton, its factory lambda runs
    /// only once.
    /// </summary>
    private static void RegisterHttpClient(this ContainerBuilder builder, IConfiguration config)
    {
        builder.RegisterType<HttpClientFactory>()
            .AsImplementedInterfaces();

        builder.RegisterType<LoggingHandler>()
            .AsSelf();

        builder.RegisterType<ExceptionHandler>()
            .AsSelf();

        // The lambda runs on the first resolve of HttpClient. It configures the client once: the
        // user agent is added, and ConnectionClose set to true sends a Connection: close header,
        // so connections are not kept alive between requests.
        builder.Register(ctx =>
            {
                var httpClientFactory = ctx.Resolve<Calvelix.API.Http.IHttpClientFactory>();
                var httpClient = httpClientFactory.Create(ctx.Resolve<LoggingHandler>(),
                    ctx.Resolve<ExceptionHandler>());
                httpClient.AddWindowsUserAgent();
                httpClient.DefaultRequestHeaders.ConnectionClose = true;
                return httpClient;
            })
            .AsSelf()
            .SingleInstance();

        // Binds the "HttpClientOptions" section. It is registered after the client, but
        // registration order does not matter to the lambda, which resolves its dependencies
        // lazily.
        builder.RegisterOptions<HttpClientOptions>(config, "HttpClientOptions");
    }

    /// <summary>
    /// Derives the engine's install directory, its data directory and the UI and CAC executable
    /// paths into one options record. The result is registered as an instance and also passed into
    /// the endpoint protection registration.
    /// </summary>
    private static AntivirusCoreOptions CreateAntivirusCoreOptions(ServiceOptions serviceOptions,
        EnvironmentNameProvider environmentNameProvider)
    {
        string installationDirectory;
        // Debug builds use "<special folder>\Endpoint Protection SDK" with no "Calvelix" segment,
        // unlike installed builds.
        if (environmentNameProvider.IsDebug)
        {
            installationDirectory = Path.Combine(
                Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder),
                "Endpoint Protection SDK");
        }
        else
        {
            string sharedInstallationPath;
            // Only the existence of the folder under ProgramFilesX86 is checked. If it is absent,
            // the application special folder is used without checking whether the folder exists
            // there.
            if (Directory.Exists(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Calvelix",
                    "Endpoint Protection SDK")))
            {
                // Path.Combine with a single element returns that element unchanged, so
                // sharedInstallationPath is just the special folder root.
                sharedInstallationPath = Path.Combine(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
                });
            }
            else
            {
                sharedInstallationPath = Path.Combine(new[]
                {
                    Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder)
                });
            }

            // Both branches end in "<root>\Calvelix\Endpoint Protection SDK". For example, with
            // the x86 branch taken, the result is "<ProgramFilesX86>\Calvelix\Endpoint Protection
            // SDK".
            installationDirectory = Path.Combine(sharedInstallationPath, "Calvelix",
                "Endpoint Protection SDK");
        }

        // The engine data lives under the machine-wide service data directory. For example, it
        // becomes "<CommonApplicationData>\<product folder>\<SDK folder>".
        var appDataDirectory = Path.Combine(serviceOptions.ServiceDataDirectory, "Endpoint Protection SDK");

        // Both helpers log the path they return, so the chosen UI and CAC locations appear in the
        // service log at startup.
        var uiAppPath = GetUiAppPath(serviceOptions, environmentNameProvider);
        var cacAppPath = GetCacAppPath(serviceOptions, environmentNameProvider);

        // The endpoint protection registration hands CacAppPath to the engine installer (CACAPP).
        return new AntivirusCoreOptions
        {
            AppDataDirectory = appDataDirectory,
            UiAppPath = uiAppPath,
            InstallationDirectory = installationDirectory,
            CacAppPath = cacAppPath
        };
    }

    /// <summary>
    /// The ping wrapper is a shared singleton. DriveProvider is created per resolve.
    /// </summary>
    private static void RegisterCommon(this ContainerBuilder builder)
    {
        builder.RegisterType<PingWrapper>()
            .As<IPing>()
            .SingleInstance();

        builder.RegisterType<DriveProvider>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// The rule options are built once as an instance that lists the event types the
    /// subscription-expired rule restricts. The rule itself is created per resolve through its
    /// interfaces.
    /// </summary>
    private static void RegisterMessagingRules(this ContainerBuilder builder)
    {
        builder.RegisterInstance(CreateUserLoggedOutRuleOptions())
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<SubscriptionExpiredRule>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// The exclusion synchronizers and the exclusion analytics manager are singletons, each exposed
    /// only as its own type.
    /// </summary>
    private static void RegisterExclusions(this ContainerBuilder builder)
    {
        builder.RegisterType<ScanExclusionSynchronizer>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<WebExclusionsSynchronizer>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ExclusionsAnalyticsManager>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// FeatureHub is a singleton, while the availability service, the updater and the repository
    /// are created per resolve. This FeatureRepository registration is per dependency, unlike the
    /// repositories in RegisterPersistence.
    /// </summary>
    private static void RegisterFeature(this ContainerBuilder builder)
    {
        builder.RegisterType<FeatureHub>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<FeatureAvailabilityService>()
            .AsImplementedInterfaces();

        builder.RegisterType<FeaturesUpdater>()
            .AsImplementedInterfaces();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.FeatureRepository>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// Each license component is a singleton exposed as its concrete type, so consumers must depend
    /// on the class itself.
    /// </summary>
    private static void RegisterLicense(this ContainerBuilder builder)
    {
        builder.RegisterType<Features.License.ProcessManagers.LicenseExpirationHandler>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.License.ProcessManagers.LicenseSynchronizer>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.License.Hubs.LicenseHub>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// Quarantine options are read from configuration at registration time, so a change to those
    /// keys takes effect only when the container is built again.
    /// </summary>
    private static void RegisterQuarantine(this ContainerBuilder builder, IConfiguration configuration)
    {
        var quarantineOptions = CreateQuarantineOptions(configuration);

        builder.RegisterInstance(quarantineOptions)
            .SingleInstance();

        builder.RegisterType<QuarantineAutoDeleteManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<QuarantinedThreatsSynchronizer>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// The registry options hold the command executable, the icon and the service name. The
    /// registrator is bound only to its interface, and the registration manager only to itself.
    /// </summary>
    private static void RegisterContextMenu(this ContainerBuilder builder,
        EnvironmentNameProvider environmentNameProvider,
        ServiceOptions serviceOptions)
    {
        builder
            .RegisterInstance(CreateAntivirusContextMenuRegistryOptions(environmentNameProvider, serviceOptions))
            .SingleInstance();

        builder
            .RegisterType<Utilities.ContextMenu.ContextMenuRegistrator>()
            .As<Utilities.ContextMenu.IContextMenuRegistrator>()
            .SingleInstance();

        builder.RegisterType<AntivirusContextMenuRegistrationManager>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// Registers the setup hub and managers, the installer download pipeline and its options.
    /// isArm64 comes from the caller so that only the installer variant for the current
    /// architecture is registered.
    /// </summary>
    private static void RegisterSetup(this ContainerBuilder builder, IConfiguration configuration,
        ServiceOptions serviceOptions, bool isArm64)
    {
        builder.RegisterType<SetupHub>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<SetupManager>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<UpdateSetupInitializationManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<SetupAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusEngineCorruptionDetectionManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.Setup.Downloaders.EppInstallerDownloader>()
            .AsImplementedInterfaces();

        // The installer is saved into the service directory. For example, with an installed build
        // it becomes "<special folder>\<product folder>\endpoint-protection-installer.exe".
        builder.RegisterInstance(new SetupOptions
        {
            InstallerPath = Path.Combine(serviceOptions.ServiceDirectory, "endpoint-protection-installer.exe")
        });

        // Binds a different section, "installerDownloadOptions", from the fixed
        // EppInstallerDownloadOptions instance registered next.
        builder.RegisterOptions<InstallerDownloadOptions>(configuration, "installerDownloadOptions");

        // The download address is fixed in code rather than read from configuration, and isArm64
        // chooses between the arm64 and x64 installer files.
        builder.RegisterInstance(new API.Antivirus.Features.Setup.Options.EppInstallerDownloadOptions
            {
                DownloadUrl = isArm64
                    ? "https://downloads.example/download/endpoint-protection-sdk/installer/endpoint-protection-installer-arm64.exe"
                    : "https://downloads.example/download/endpoint-protection-sdk/installer/endpoint-protection-installer-x64.exe"
            })
            .SingleInstance();

        builder.RegisterType<API.Antivirus.Features.Setup.Clients.EppInstallerClient>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Both subscription expiration components for Windows Security Center are singletons exposed
    /// only as their concrete types.
    /// </summary>
    private static void RegisterWsc(this ContainerBuilder builder)
    {
        builder.RegisterType<WscSubscriptionExpirationSynchronizer>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<SubscriptionExpirationWscUpdater>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// Binds each repository to one contract, except the last four, which expose all their
    /// interfaces. All are singletons, so one repository instance serves every consumer. The SQLite
    /// migrator is a singleton as well.
    /// </summary>
    private static void RegisterPersistence(this ContainerBuilder builder)
    {
        builder.RegisterType<TelleRen.Persistence.FluentMigrator.Migrating.SqliteDbMigrator>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ScanExclusionRepository>()
            .As<TelleRen.Persistence.Contracts.Exclusions.IScanExclusionRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ScanRepository>()
            .As<TelleRen.Persistence.Contracts.Scanning.IScanRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ThreatRepository>()
            .As<TelleRen.Persistence.Contracts.Quarantine.IThreatRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.AntivirusSettingsRepository>()
            .As<TelleRen.Persistence.Contracts.Settings.IAntivirusSettingsRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.TrustedAppRepository>()
            .As<TelleRen.Persistence.Contracts.WebcamProtection.ITrustedAppRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.WebExclusionRepository>()
            .As<TelleRen.Persistence.Contracts.Exclusions.IWebExclusionRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.PrivacySettingsRepository>()
            .As<TelleRen.Persistence.Contracts.WebcamProtection.IPrivacySettingsRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ServiceSettingsRepository>()
            .As<TelleRen.Persistence.Contracts.Settings.IServiceSettingsRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ReportRepository>()
            .As<TelleRen.Persistence.Contracts.Reporting.IReportRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ExternalDeviceScanNotificationRepository>()
            .As<TelleRen.Persistence.Contracts.Scanning.IExternalDeviceScanNotificationRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ExternalDeviceScanSettingsRepository>()
            .As<TelleRen.Persistence.Contracts.ExternalDevices.IExternalDeviceScanSettingsRepository>()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.EppEngineVersionDetailsRepository>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.EppEngineInstallationDetailsRepository>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.ProtectionHistoryRepository>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.Persistence.EntityFramework.Repositories.AnalyticsDetailsRepository>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Adds the memory cache, the Quartz scheduler and a default Reactive scheduler provider shared
    /// across the service.
    /// </summary>
    private static void RegisterInfrastructure(this ContainerBuilder builder)
    {
        builder.RegisterMemoryCache();
        builder.RegisterQuartzScheduler();

        builder.RegisterType<Utilities.Reactive.Scheduling.DefaultSchedulerProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Both statistics reporters are exposed through all their interfaces and created per resolve.
    /// </summary>
    private static void RegisterReporting(this ContainerBuilder builder)
    {
        builder.RegisterType<RealtimeProtectionStatisticsReporter>()
            .AsImplementedInterfaces();

        builder.RegisterType<NetProtectionStatisticsReporter>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// The hub and the language initialization manager are singletons. The translations updater is
    /// created per resolve.
    /// </summary>
    private static void RegisterLocalization(this ContainerBuilder builder)
    {
        builder.RegisterType<LocalizationHub>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ResourceTranslationsUpdater>()
            .AsImplementedInterfaces();

        builder.RegisterType<LanguageInitializationManager>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// The updater is a singleton behind its interfaces. Its options bind the "ProtectionStatus"
    /// section.
    /// </summary>
    private static void RegisterProtectionStatus(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterType<ProtectionStatusUpdater>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterOptions<ProtectionStatusOptions>(configuration, "ProtectionStatus");

        builder.RegisterType<ProtectionStatusHub>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ProtectionStatusNotificationManager>()
            .AsSelf()
            .SingleInstance();
    }

    private static void RegisterProtectionStatistics(this ContainerBuilder builder)
    {
        builder.RegisterType<ProtectionStatisticsHub>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// The event log notifier is per dependency. The two process managers are singletons exposed as
    /// their concrete types.
    /// </summary>
    private static void RegisterHostingEnvironment(this ContainerBuilder builder)
    {
        builder.RegisterType<HostingEnvironment.ProcessManagers.ServiceStartNotificationManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<HostingEnvironment.Notifiers.EventLogNotifier>()
            .AsImplementedInterfaces();

        builder.RegisterType<HostingEnvironment.ProcessManagers.TimeZoneResetManager>()
            .AsSelf()
            .SingleInstance();
    }

    /// <summary>
    /// UpdateOptions binds a section named after the class. UpdateManager is exposed both as itself
    /// and as IUpdateManager, and with SingleInstance both services return the same object.
    /// </summary>
    private static void RegisterUpdate(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterOptions<UpdateOptions>(configuration, nameof(UpdateOptions));

        builder.RegisterType<UpdateManager>()
            .AsSelf()
            .As<Features.Update.Managers.IUpdateManager>()
            .SingleInstance();

        builder.RegisterType<UpdateHub>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<UpdateAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<UpdateAvailabilityService>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Registers the webcam protection feature: options, driver setup and management, access
    /// protection, activity monitoring and analytics. The driver directory used for the setup and
    /// logging options comes from ServiceOptions. Almost every component is a singleton;
    /// WindowsServiceProvider is the one created per resolve.
    /// </summary>
    private static void RegisterWebcamProtection(this ContainerBuilder builder, ServiceOptions serviceOptions,
        IConfiguration configuration, EnvironmentNameProvider environmentNameProvider)
    {
        // The with expression overrides the bound value. On Arm64, IsWebcamProtectionSupported is
        // always false, whatever the configuration section says.
        builder.RegisterOptions<WebcamProtectionOptions>(configuration, nameof(WebcamProtectionOptions),
            options => options with
            {
                IsWebcamProtectionSupported = !EnvironmentWrapper.IsArm64
            });

        builder.RegisterInstance(CreateDriverSetupOptions(serviceOptions))
            .AsSelf()
            .SingleInstance();

        builder.RegisterInstance(CreateExeWebcamDriverInstallationOptions(serviceOptions, environmentNameProvider))
            .AsSelf()
            .SingleInstance();

        builder.RegisterInstance(CreateWebcamProtectionDriverLoggingOptions(serviceOptions))
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Hubs.WebcamProtectionHub>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Utilities.Device.WindowsDeviceService>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Utilities.OperatingSystem.WindowsVersionProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterAntivirusProductDetection(configuration);

        builder.RegisterType<Utilities.Registries.RegistryProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Setup.DriverSetupControl>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Management.DeviceControl>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Setup.ExeWebcamDriverInstaller>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Setup.WebcamDriverSetup>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Setup.WebcamProtectionSetupManager>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // With no As clause this manager is exposed only as its own type.
        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamProtectionStartupManager>()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Management.WebcamDeviceManager>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Authentication.CurrentProcessTokenGenerator>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Authentication.RegistryAuthenticator>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamProtectionLoggingManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamAccessManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamProtectionStateManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Protectors.DriverWebcamAccessProtector>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Detectors.CameraCapabilityRegistryWebcamInUseDetector>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Clients.WebcamDeviceClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Driver.WebcamDriverControl>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TelleRen.DeviceCommunication.Webcam.Logging.TraceLogSession>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Logging.WebcamProtectionDriverLogListener>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.Protectors.Contexts.RequestContextFactory>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamProtectionFeatureManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<Utilities.OperatingSystem.DriverProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Utilities.OperatingSystem.WindowsServiceProvider>()
            .AsImplementedInterfaces();

        // This call has no arguments, so it cannot bind to the enclosing method, which requires
        // three. It resolves to a parameterless RegisterWebcamProtection extension on the builder
        // from an imported namespace, so it is not recursion.
        builder.RegisterWebcamProtection();

        builder.RegisterType<TelleRen.Core.WebcamProtection.WebcamActivityReporting.WebcamActivityDetector>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // One singleton serves both the concrete type and its interfaces, so subscribers and
        // direct users see the same monitoring state.
        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamActivityMonitoringManager>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<Features.WebcamProtection.ProcessManagers.WebcamProtectionAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterUserAppProvider();
    }

    /// <summary>
    /// Registers the message logging options, the notifier chain that is told about message
    /// handling, and the single event aggregator shared by the service.
    /// </summary>
    private static void RegisterMessagingComponents(this ContainerBuilder builder, IConfiguration configuration)
    {
        // The with expression replaces any IgnoreLoggingForMessages list from configuration with
        // these three high-frequency statistics events. Entries set in configuration are not
        // merged.
        builder.RegisterOptions<MessagingLoggingOptions>(
            configuration,
            "MessagingLoggingOptions",
            o => o with
            {
                IgnoreLoggingForMessages =
                [
                    typeof(Features.RealtimeProtection.Events.ProtectionStatisticsReportChanged),
                    typeof(Features.RealtimeProtection.Events.ProtectionStatisticsRefreshRequested),
                    typeof(Features.Scanning.Events.ScanStatisticsChanged)
                ]
            });

        // These notifiers are registered only as their concrete types. They do not appear as
        // separate interface registrations, so consumers of the interfaces get only the composed
        // chain below.
        builder.RegisterType<AnalyticsMessageHandlingNotifier>();
        builder.RegisterType<LoggingMessageHandlingNotifier>();


        // The chain runs the analytics notifier first and the logging notifier second, inside a
        // catching decorator. The decorator is exposed through its interfaces and built anew on
        // every resolve.
        builder.Register(c => new CatchingMessageHandlingNotifierDecorator(new ComposedMessageHandlingNotifier(new IMessageHandlingNotifier[]
                {
                    c.Resolve<AnalyticsMessageHandlingNotifier>(),
                    c.Resolve<LoggingMessageHandlingNotifier>()
                }))
            )
            .AsImplementedInterfaces();

        // A single aggregator instance, so publishers and subscribers resolved anywhere in the
        // container share one event stream.
        builder.RegisterType<EventAggregator>()
            .As<IEventAggregator>()
            .SingleInstance();
    }

    /// <summary>
    /// Sets up the named pipe authentication server. The pipe name is fixed in code, the
    /// authenticator is exposed only as its own type, and authorization goes through the
    /// certificate-based provider.
    /// </summary>
    private static void RegisterNamedPipeAuthentication(this ContainerBuilder builder)
    {
        var authenticationOptions = new NamedPipeAuthenticationOptions("av-calvelix-authentication-pipe");

        builder.RegisterInstance(authenticationOptions)
            .SingleInstance();

        builder.RegisterType<AuthenticationService>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<NamedPipeAuthenticator>()
            .SingleInstance();

        builder.RegisterType<ByCertificateNamedPipeAuthorizationProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // The authentication notifier registered here is the empty one.
        builder.RegisterType<EmptyAuthenticationNotifier>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// Unpacks the options records into the arguments of the imported RegisterEndpointProtection.
    /// That name differs from this method only in the case of one letter, and C# treats it as a
    /// different method, so this is not recursion.
    /// </summary>
    private static void RegisterEndPointProtection(this ContainerBuilder builder, IConfiguration configuration, ServiceOptions serviceOptions, AntivirusCoreOptions antivirusCoreOptions, EnvironmentNameProvider environmentNameProvider)
    {
        builder.RegisterEndpointProtection(
            configuration,
            antivirusCoreOptions.InstallationDirectory,
            antivirusCoreOptions.AppDataDirectory,
            antivirusCoreOptions.UiAppPath,
            antivirusCoreOptions.CacAppPath,
            serviceOptions.ServiceProcessPath,
            environmentNameProvider
        );
    }

    /// <summary>
    /// A static field initializer runs before the field is first read. The logger is therefore
    /// ready in ConfigureContainer even though it is declared below the methods that use it.
    /// </summary>
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private static ServiceOptions CreateServiceOptions(IConfiguration configuration,
        EnvironmentNameProvider environmentNameProvider)
    {
        // Determine paths for the service
        var serviceDirectory = GetServiceDirectoryPath(environmentNameProvider);
        // The resource and webcam driver directories nest under the service directory. For
        // example, "<service>\Resources\WebcamDriver".
        var serviceResourceDirectory = Path.Combine(serviceDirectory, "Resources");
        var webcamProtectionDriverDirectory = Path.Combine(serviceResourceDirectory, "WebcamDriver");

        // The data directory is machine-wide (CommonApplicationData), not per user, so all users
        // share one database. For example, the database file is
        // "<CommonApplicationData>\Calvelix\antivirus.db".
        var serviceDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix");
        var dbPath = Path.Combine(serviceDataDirectory, "antivirus.db");
        // Checked while the container is being built, before any component resolved from it can
        // open or create the database, so the flag shows whether this start found an existing
        // database.
        var dbExisted = File.Exists(dbPath);

        _logger.Info($"Service directory path: {serviceDirectory}");
        _logger.Info($"Service resources directory path: {serviceResourceDirectory}");

        // Values bound from the "ServiceOptions" section are kept, except for the seven listed
        // properties. Those are always overwritten with the computed paths and flag, so
        // configuring them has no effect.
        return configuration.CreateOptions<ServiceOptions>(nameof(ServiceOptions)) with
        {
            DbExistedOnStartUp = dbExisted,
            PathToDb = dbPath,
            ServiceDataDirectory = serviceDataDirectory,
            ServiceProcessPath = Path.Combine(serviceDirectory, "Calvelix.AntivirusService.exe"),
            ServiceDirectory = serviceDirectory,
            ServiceResourceDirectory = serviceResourceDirectory,
            WebcamProtectionDriverDirectory = webcamProtectionDriverDirectory
        };
    }

    private static AntivirusContextMenuRegistryOptions CreateAntivirusContextMenuRegistryOptions(
        EnvironmentNameProvider environmentNameProvider,
        ServiceOptions serviceOptions)
    {
        // Debug builds point at the context menu commands project's output by rewriting every
        // occurrence of the service project name in the base directory. Installed builds use
        // "<special folder>\Calvelix", the same directory GetServiceDirectoryPath returns outside
        // debug.
        var cmdFileDirectory = environmentNameProvider.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace(
                "Calvelix.AntivirusService",
                "antivirus\\TelleRen.ContextMenu.Commands"
            )
            : Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), "Calvelix");

        // Both the command executable and the icon are looked up in the same directory. For
        // example, the icon is "<directory>\Resources\ContextMenuLogo.ico".
        var cmdPath = Path.Combine(cmdFileDirectory, "TelleRen.ContextMenu.Commands.exe");
        var contextMenuIconPath = Path.Combine(cmdFileDirectory, "Resources", "ContextMenuLogo.ico");

        return new AntivirusContextMenuRegistryOptions
        {
            CmdPath = cmdPath,
            ContextMenuIconPath = contextMenuIconPath,
            ServiceName = serviceOptions.ServiceName
        };
    }

    private static TelleRen.Persistence.Contracts.Options.PersistenceOptions CreatePersistenceOptions(
        ServiceOptions serviceOptions)
    {
        // The persistence layer receives only the database file path computed in
        // CreateServiceOptions.
        return new TelleRen.Persistence.Contracts.Options.PersistenceOptions(serviceOptions.PathToDb);
    }

    /// <summary>
    /// Registers the dependency validator and its providers, and picks the certificate validators
    /// by build mode. The DependenciesValidator is built by hand because it takes three concrete
    /// provider types that are registered as themselves, not behind interfaces.
    /// </summary>
    private static void RegisterCertificateAndDependenciesValidators(this ContainerBuilder builder, EnvironmentNameProvider environmentNameProvider)
    {
        // The lambda resolves ServiceOptions from the registered instance when it is first needed.
        // AppDirectory is therefore the same service directory used everywhere else.
        builder.Register(c =>
            {
                var serviceOptions = c.Resolve<ServiceOptions>();
                return new Utilities.Security.Options.DependenciesOptions
                {
                    AppDirectory = serviceOptions.ServiceDirectory
                };
            })
            .SingleInstance();

        // The three providers are registered without As or SingleInstance, so they are exposed
        // only by their concrete types and created per resolve.
        builder.RegisterType<ExternalAntivirusDependenciesProvider>();
        builder.RegisterType<StaticAntivirusDependenciesProvider>();

        builder.RegisterType<Utilities.Security.Providers.ProcessLoadedDependenciesProvider>();

        // The constructor arguments are resolved positionally in this exact order. Adding or
        // reordering a parameter in DependenciesValidator requires changing this list to match.
        builder.Register(c =>
            new DependenciesValidator(
                c.Resolve<Utilities.FileSystem.IFileSystemService>(),
                c.Resolve<Utilities.Windows.Analytics.IAnalyticsLogger>(),
                c.Resolve<Utilities.Security.IDalrotiaCertificateValidator>(),
                c.Resolve<ExternalAntivirusDependenciesProvider>(),
                c.Resolve<Utilities.Security.ICalvelixCertificateValidator>(),
                c.Resolve<StaticAntivirusDependenciesProvider>(),
                c.Resolve<Utilities.Security.Providers.ProcessLoadedDependenciesProvider>()
            )
        ).AsImplementedInterfaces();

        // In debug, ICalvelixCertificateValidator and IDalrotiaCertificateValidator must both be
        // supplied by EmptyCertificateValidator's implemented interfaces. If either is missing,
        // resolving DependenciesValidator fails.
        if (environmentNameProvider.IsDebug)
        {
            builder.RegisterType<Utilities.Security.EmptyCertificateValidator>()
                .AsImplementedInterfaces();
        }
        else
        {
            // When two registrations expose the same interface, Autofac returns the later one for
            // a single resolve. The order of these two registrations decides which validator wins
            // for any interface they share.
            builder.RegisterType<Utilities.Security.CalvelixCertificateValidator>()
                .AsImplementedInterfaces();

            builder.RegisterType<Utilities.Security.ExtendedValidationCertificateValidator>()
                .AsImplementedInterfaces();

            // This validator is exposed only through the one interface the DependenciesValidator
            // factory resolves, not through all its interfaces.
            builder.RegisterType<Utilities.Security.DalrotiaCertificateValidator>()
                .As<Utilities.Security.IDalrotiaCertificateValidator>();
        }
    }

    private static string GetServiceDirectoryPath(EnvironmentNameProvider environmentNameProvider)
    {
        // Debug builds run from the build output folder. Installed builds use "<special
        // folder>\Calvelix". Every service, resource, driver and installer path below is built
        // from this value.
        return environmentNameProvider.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory
            : Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), "Calvelix");
    }

    /// <summary>
    /// The debug replace is a plain substring replace with no folder boundaries, unlike the one in
    /// GetCacAppPath. Installed builds place the UI executable in the service directory.
    /// </summary>
    private static string GetUiAppPath(ServiceOptions serviceOptions, EnvironmentNameProvider environmentProvider)
    {
        // Debug builds replace every occurrence of "AntivirusService" in the base directory with
        // "Calvelix". Any other folder in the path that contains that text is rewritten as well.
        var appDirectory = environmentProvider.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace("AntivirusService", "Calvelix")
            : serviceOptions.ServiceDirectory;

        var uiAppPath = Path.Combine(appDirectory, "Calvelix.exe");

        _logger.Info("UI app path: " + uiAppPath);
        return uiAppPath;
    }

    /// <summary>
    /// Builds the tool path from a freshly computed service directory, not from ServiceOptions. For
    /// example, "&lt;service&gt;\Resources\ACSSigned.exe".
    /// </summary>
    private static string GetAcsToolPath(EnvironmentNameProvider environmentProvider)
    {
        var serviceDirectory = GetServiceDirectoryPath(environmentProvider);
        var acsFilePath = Path.Combine(serviceDirectory, "Resources", "ACSSigned.exe");

        _logger.Info("ACS tool path: " + acsFilePath);
        return acsFilePath;
    }

    private static string GetCacAppPath(ServiceOptions serviceOptions, EnvironmentNameProvider environmentProvider)
    {
        // The debug replace matches only a whole folder segment bounded by backslashes. For
        // example, "<root>\<service project>\bin\Debug\" becomes "<root>\antivirus\<CAC
        // project>\bin\Debug\". If the base directory lacks that segment, it is left unchanged and
        // the path points into the service output.
        var appDirectory = environmentProvider.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace(@"\Calvelix.AntivirusService\",
                @"\antivirus\TelleRen.Epp.CustomerAccessControl\")
            : serviceOptions.ServiceDirectory;

        var cacAppPath = Path.Combine(appDirectory, "TelleRen.Epp.CustomerAccessControl.exe");

        _logger.Info("CAC app path: " + cacAppPath);
        return cacAppPath;
    }

    private static AntivirusSubscriptionOptions CreateSubscriptionOptions(IConfiguration configuration)
    {
        // Reads a root-level key, not a section. The value is parsed as a TimeSpan string, so
        // "00:30:00" means thirty minutes, and a missing key gives TimeSpan.Zero.
        return new AntivirusSubscriptionOptions(configuration.GetValue<TimeSpan>("SubscriptionCheckInterval"));
    }

    private static ThreatOptions CreateThreatOptions(IConfiguration configuration)
    {
        // Same root-level TimeSpan parsing as the subscription interval, and a missing key again
        // gives TimeSpan.Zero.
        return new ThreatOptions(configuration.GetValue<TimeSpan>("UnremovableThreatReappearInterval"));
    }

    private static QuarantineOptions CreateQuarantineOptions(IConfiguration configuration)
    {
        var threatRetentionPeriod = configuration.GetValue<TimeSpan>("ThreatRetentionPeriod");

        // The interval is configured in hours as a double, so fractions work. For example, 0.5
        // gives a 30-minute check interval, and a missing key gives zero.
        var autoDeleteCheckInterval =
            TimeSpan.FromHours(configuration.GetValue<double>("QuarantineAutoDeleteCheckIntervalInHours"));

        return new QuarantineOptions(threatRetentionPeriod, autoDeleteCheckInterval);
    }

    private static TelleRen.DeviceCommunication.Webcam.Setup.DriverSetupOptions CreateDriverSetupOptions(
        ServiceOptions serviceOptions)
    {
        // The driver's setup information file sits directly in the webcam driver directory. For
        // example, "<service>\Resources\WebcamDriver\valvotor.inf".
        var driverSetupFilePath = Path.Combine(serviceOptions.WebcamProtectionDriverDirectory, "valvotor.inf");
        return new TelleRen.DeviceCommunication.Webcam.Setup.DriverSetupOptions(driverSetupFilePath);
    }

    private static WebcamProtectionDriverLoggingOptions CreateWebcamProtectionDriverLoggingOptions(
        ServiceOptions serviceOptions)
    {
        // Driver logging receives the driver directory itself, not a file inside it.
        return new WebcamProtectionDriverLoggingOptions(serviceOptions.WebcamProtectionDriverDirectory);
    }

    private static ExeWebcamDriverInstallationOptions CreateExeWebcamDriverInstallationOptions(
        ServiceOptions serviceOptions,
        EnvironmentNameProvider environmentNameProvider)
    {
        // Debug uses the same bounded segment replace as the CAC path, pointing at the setup
        // project's output. Path.Combine with one argument returns the service directory
        // unchanged.
        var setupDirectory = environmentNameProvider.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace(@"\Calvelix.AntivirusService\",
                @"\antivirus\TelleRen.Setup\")
            : Path.Combine(serviceOptions.ServiceDirectory);

        var setupFilePath = Path.Combine(setupDirectory, "TelleRen.Setup.exe");

        return new ExeWebcamDriverInstallationOptions(setupFilePath);
    }

    private static SubscriptionExpiredRuleOptions CreateUserLoggedOutRuleOptions()
    {
        // The list currently holds a single event type. The options built here configure the
        // SubscriptionExpiredRule registered with them.
        var restrictedEvents = new List<Type>();
        AddRestrictedEventType<Features.Scanning.Events.ExternalDeviceReadyToBeScanned>(restrictedEvents);

        return new SubscriptionExpiredRuleOptions
        {
            RestrictedEvents = restrictedEvents
        };
    }

    /// <summary>
    /// The IEvent constraint means only message event types can be added to the restricted list,
    /// and the compiler enforces this.
    /// </summary>
    private static void AddRestrictedEventType<TEvent>(List<Type> restrictedEvents) where TEvent : Calvelix.Messaging.IEvent
    {
        restrictedEvents.Add(typeof(TEvent));
    }
}
