/*
 * Registers with Autofac the components the client uses to reach the antivirus service and run its
 * antivirus features. Load builds option objects from configuration sections and fixed values,
 * registers one hub connection under a name, and wraps it in an AntivirusHubConnection and an
 * AntivirusHubConnectionManager, which both resolve that same singleton by name. Most service
 * clients and managers are singletons exposed through their interfaces. Where
 * EnvironmentNameProvider reports a debug environment, debug or empty variants replace the license
 * downloader, certificate checks, service availability checker, Windows service name and tool
 * path.
 */
using Autofac;
using Caliburn.Micro;
using Microsoft.Extensions.Configuration;
using TelleRen.Common.Connection;
using TelleRen.Common.Managers;
using TelleRen.Common.Options;
using TelleRen.Home.Managers;
using TelleRen.Home.Registration;
using TelleRen.Localization;
using TelleRen.ProtectionHistory.Registration;
using TelleRen.Quarantine.Registration;
using TelleRen.Scan.Registration;
using Calvelix.Settings.Registration;
using TelleRen.Setup.Managers;
using TelleRen.Setup.Options;
using TelleRen.Setup.Registration;
using TelleRen.Startup.Managers;
using TelleRen.Threats;
using TelleRen.WebcamProtection.Notifiers;
using Calvelix.Common.Security.Validators;
using Calvelix.Common.Service;
using Calvelix.Communication.Internal.Client.Common;
using Calvelix.Communication.Internal.Client.NamedPipes.Options;
using Calvelix.Communication.Internal.Client.NamedPipes.Providers;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.Options;
using Calvelix.Features.DynamicOnboarding.Notifiers;
using Calvelix.Infrastructure.Antivirus;
using Calvelix.Infrastructure.Antivirus.AntivirusReminder;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Compatibility.Registration;
using Calvelix.Infrastructure.Antivirus.License;
using Calvelix.Infrastructure.Antivirus.License.Options;
using Calvelix.Infrastructure.Antivirus.Managers;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Options;
using Calvelix.Infrastructure.Antivirus.Setup.Legacy;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Notifications.AntivirusNotifications;
using Calvelix.OverlayOnboarding.Orchestrators;
using Calvelix.OverlayOnboarding.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Security.Options;
using Calvelix.Utilities.Security.Providers;
using System;
using System.ComponentModel;
using System.IO;
using NLogManager = NLog.LogManager;
using NLogILogger = NLog.ILogger;

namespace Calvelix.Application.Modules;

/// <summary>
/// Marks the class as not localizable, so its literal strings, such as registration names,
/// configuration keys and log messages, are not treated as text to translate.
/// </summary>
[Localizable(false)]
public sealed class AntivirusModule : ModuleBase
{
    /// <summary>
    /// One NLog logger named after this class, shared by the static and instance helpers; here it
    /// records which debug or release variants were chosen and the computed tool path.
    /// </summary>
    private static readonly NLogILogger _logger = NLogManager.GetCurrentClassLogger();

    /// <summary>
    /// The configuration goes to ModuleBase; the Configuration property read below comes from there
    /// and feeds section binding and single values such as intervals.
    /// </summary>
    public AntivirusModule(IConfiguration configuration)
        : base(configuration)
    {
    }

    /// <summary>
    /// Load calls this, and it is also public. The debug and release downloaders are alternatives
    /// for the same interfaces: the debug branch returns early, so only one of the two is ever
    /// registered.
    /// </summary>
    public void RegisterLicenseComponents(ContainerBuilder builder)
    {
        builder.RegisterType<AntivirusLicenseUpdateManager>()
            .AsSelf()
            .SingleInstance();
        // RegisterInstance shares this one AntivirusLicenseOptions object with every consumer.
        builder.RegisterInstance(CreateAntivirusLicenseOptions());

        if (EnvironmentNameProvider.IsDebug)
        {
            _logger.Warn("DebugAntivirusLicenseDownloader");

            builder.RegisterType<DebugAntivirusLicenseDownloader>()
                .AsImplementedInterfaces()
                .SingleInstance();
            return;
        }

        _logger.Warn("AntivirusLicenseDownloader");

        builder.RegisterType<AntivirusLicenseDownloader>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Lambdas and method groups passed to Register run only when their component is resolved after
    /// the container is built, so they can resolve services registered further down, such as
    /// IServiceAvailabilityChecker, which comes from RegisterServiceCheck near the end.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // The object comes from the AntivirusHubConnectionManager section with the event id and
        // log name fixed in code. It is also exposed as AntivirusServiceStartUpMonitorOptions, the
        // type the notifier and the hub connection manager factory below resolve.
        builder.RegisterInstance(CreateAntivirusServiceOptions())
            .AsSelf()
            .As<AntivirusServiceStartUpMonitorOptions>()
            .SingleInstance();

        // This registered instance is separate from the one passed to ServiceHubConnection. Both
        // carry the antivirus service's hub address.
        builder.RegisterInstance(CreateAntivirusConnectionOptions());

        // GetAcsToolPath runs now, during Load, so the path is computed and logged once at
        // registration time.
        builder.RegisterInstance(CreateAcsToolOptions());

        // TypedParameter values take precedence over container registrations for constructor
        // parameters of those types, so this connection gets its own ConnectionOptions and an
        // InstanceAuthOptionsProvider over the pipe options built in
        // CreateNamedPipeAuthenticationOptions. Registered only under the name, it is not returned
        // for a plain IServiceHubConnection request; consumers below use ResolveNamed and all
        // receive the same singleton.
        builder.RegisterType<ServiceHubConnection>()
            .WithParameter(new TypedParameter(typeof(ConnectionOptions), CreateAntivirusConnectionOptions()))
            .WithParameter(new TypedParameter(typeof(IAuthOptionsProvider), new InstanceAuthOptionsProvider(CreateNamedPipeAuthenticationOptions())))
            .Named<IServiceHubConnection>("AntivirusHubConnection_ServiceHubConnection")
            .SingleInstance();

        // Built by a lambda so the constructor receives exactly these two resolved dependencies.
        // AsSelf and the name both lead to the one shared instance.
        builder.Register(
                a => new EventLogServiceStartNotifier(
                    a.Resolve<AntivirusServiceStartUpMonitorOptions>(),
                    a.Resolve<IEventAggregator>()))
            .AsSelf()
            .Named<EventLogServiceStartNotifier>("ApplicationModule_AntivirusHubConnectionManager_EventLogServiceStartNotifier")
            .SingleInstance();

        builder.RegisterType<AntivirusConnectionStartManager>()
            .AsSelf()
            .SingleInstance();

        // Because of SingleInstance, CreateAntivirusHubConnection runs once, on the first resolve
        // of IAntivirusHubConnection.
        builder.Register(CreateAntivirusHubConnection)
            .As<IAntivirusHubConnection>()
            .SingleInstance();

        // Each client below is a singleton for the container's lifetime. Those with AsSelf can
        // also be injected by their concrete type; the others only through the interfaces they are
        // registered as.
        builder.RegisterType<ScanClient>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<FeatureClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ExternalDeviceClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ScheduledScanClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<RealtimeProtectionClient>()
            .AsSelf()
            .As<IRealtimeProtectionClient>()
            .SingleInstance();

        builder.RegisterType<NetProtectionClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ThreatClient>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusSettingsClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ExclusionClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ProtectionStatusClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ProtectionStatisticsClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ProtectionHistoryClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusDiagnosticsClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<TrustedAppClient>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<WebcamProtectionClient>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<LicenseClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusMessageBridgeClient>()
            .As<IAntivirusMessageBridgeClient>()
            .SingleInstance();

        // The section name is the same string as the key of the named hub connection.
        builder.RegisterOptions<AntivirusHubConnectionManagerOptions>(Configuration, "AntivirusHubConnection_ServiceHubConnection");

        // Resolving the named connection here means the manager and AntivirusHubConnection operate
        // on one ServiceHubConnection instance.
        builder.Register(a =>
        {
            var hubConnection = a.ResolveNamed<IServiceHubConnection>("AntivirusHubConnection_ServiceHubConnection");

            return new AntivirusHubConnectionManager(
                hubConnection,
                a.Resolve<IWindowsServiceProvider>(),
                a.Resolve<AntivirusServiceStartUpMonitorOptions>(),
                a.Resolve<AntivirusHubConnectionManagerOptions>());
        })
           .As<IAntivirusHubConnectionManager>()
           .SingleInstance();

        builder.RegisterType<ThreatsStore>()
            .As<IThreatsStore>()
            .SingleInstance();

        // Without SingleInstance, each resolve creates a new calculator.
        builder.RegisterType<RemainingDaysInQuarantineCalculator>()
            .AsSelf();

        builder.RegisterType<UpdateClient>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusUpdateManager>()
            .As<IAntivirusUpdateManager>()
            .SingleInstance();

        // With no As clause, this manager is resolvable only by its concrete type.
        builder.RegisterType<AntivirusLocalizationManager>()
            .SingleInstance();

        builder.RegisterType<LocalizationClient>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusSubscriptionSynchronizationManager>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusToastNotificationsManager>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();
        
        builder.RegisterInstance(CreateInstallationOptions())
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<LegacyAntivirusService>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusReminderController>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // The interval is matched to the constructor parameter by its name, reminderCheckInterval.
        // A value such as "00:15:00" becomes 15 minutes; if the key is absent, GetValue returns
        // TimeSpan.Zero.
        builder.RegisterType<AntivirusReminderManager>()
            .WithParameter("reminderCheckInterval", Configuration.GetValue<TimeSpan>("AntivirusReminderCheckInterval"))
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<WebcamProtectionSetupNotifier>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusFeatureSynchronizationManager>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AntivirusStartupPreferencesSynchronizationManager>()
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<DynamicOnboardingAntivirusDialogManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusRedesignOnboardingManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusDisconnectedRoutingManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusArmOnboardingNotificationManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterOptions<AntivirusSetupOptions>(Configuration, "AntivirusSetup");

        RegisterWebcamProtectionOptions(builder);

        // These extensions and the helpers below run after the main registrations; in Autofac a
        // later registration of the same service becomes its default.
        builder.RegisterSetup(EnvironmentNameProvider);
        builder.RegisterProtectionHistory(Configuration);
        builder.RegisterCompatibility();
        builder.RegisterAntivirusHome();
        builder.RegisterScan();
        builder.RegisterSettings();
        builder.RegisterQuarantine();
        RegisterCertificateAndDependenciesValidators(builder);
        RegisterOnboardings(builder);
        RegisterLicenseComponents(builder);
        // The static helper receives the module's environment provider as a parameter, since it
        // cannot read the instance property.
        RegisterServiceCheck(builder, EnvironmentNameProvider);

        RegisterCommon(builder);
    }

    private static void RegisterWebcamProtectionOptions(ContainerBuilder builder)
    {
        // ARM64 processes get IsWebcamProtectionSupported false; all other architectures get true.
        var options = new WebcamProtectionOptions
        {
            IsWebcamProtectionSupported = !EnvironmentWrapper.IsArm64
        };

        builder.RegisterInstance(options)
            .SingleInstance();
    }

    /// <summary>
    /// Autofac passes the component context. It combines the shared named hub connection, the
    /// service availability checker and a new HubConnectionOptions that names the Windows service
    /// for the current environment.
    /// </summary>
    private AntivirusHubConnection CreateAntivirusHubConnection(IComponentContext a)
    {
        return new(
            a.ResolveNamed<IServiceHubConnection>("AntivirusHubConnection_ServiceHubConnection"),
            a.Resolve<IServiceAvailabilityChecker>(),
            CreateAntivirusHubConnectionOptions());
    }

    private AcsToolOptions CreateAcsToolOptions()
    {
        var acsToolPath = GetAcsToolPath();

        return new AcsToolOptions
        {
            AcsToolPath = acsToolPath
        };
    }

    /// <summary>
    /// The license folder is Calvelix\License under the roaming application data folder. The
    /// timeout, retry count and delay between retries are fixed here rather than read from
    /// configuration.
    /// </summary>
    private static AntivirusLicenseOptions CreateAntivirusLicenseOptions()
    {
        var licensePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calvelix", "License");

        return new AntivirusLicenseOptions
        {
            LicensePath = licensePath,
            DownloadTimeout = TimeSpan.FromSeconds(30),
            DownloadRetryCount = 2,
            DelayBetweenDownloadRetries = TimeSpan.FromSeconds(1)
        };
    }

    /// <summary>
    /// Dependency options take the application directory from GetAppDirectoryPath. Debug swaps the
    /// release certificate provider and validator for the Empty variants, while the dependency
    /// checks and the Dalrotia and extended validation validators are registered in both modes.
    /// Only the two mode-specific validators are singletons; the other registrations create a new
    /// instance on each resolve.
    /// </summary>
    private void RegisterCertificateAndDependenciesValidators(ContainerBuilder builder)
    {
        var dependenciesOptions = new DependenciesOptions
        {
            AppDirectory = GetAppDirectoryPath()
        };

        builder.RegisterInstance(dependenciesOptions);

        builder.RegisterType<ProcessLoadedDependenciesProvider>()
            .AsImplementedInterfaces();

        builder.RegisterType<DependenciesValidator>()
            .AsImplementedInterfaces();

        if (EnvironmentNameProvider.IsDebug)
        {
            _logger.Warn("Enabled development mode");

            builder.RegisterType<EmptyCertificateProvider>()
                .AsImplementedInterfaces();

            builder.RegisterType<EmptyCertificateValidator>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
        else
        {
            _logger.Info("Enabled release mode");

            builder.RegisterType<CurrentProcessCertificateProvider>()
                .AsImplementedInterfaces();

            builder.RegisterType<CalvelixCertificateValidator>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        builder.RegisterType<DalrotiaCertificateValidator>()
            .As<IDalrotiaCertificateValidator>();

        builder.RegisterType<ExtendedValidationCertificateValidator>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// The orchestrator is one singleton exposed both as itself and through its interfaces.
    /// </summary>
    private void RegisterOnboardings(ContainerBuilder builder)
    {
        builder.RegisterType<WebcamProtectionOnboardingOrchestrator>()
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();

        // The delay comes from DelayBetweenOnboardingSteps; a missing key yields TimeSpan.Zero.
        var webcamProtectionOnboardingOptions = new WebcamProtectionOnboardingOptions(Configuration.GetValue<TimeSpan>("DelayBetweenOnboardingSteps"));

        builder.RegisterInstance(webcamProtectionOnboardingOptions);
    }

    /// <summary>
    /// Exactly one of the two checkers is registered, chosen by the environment, and either one is
    /// shared as a singleton.
    /// </summary>
    private static void RegisterServiceCheck(ContainerBuilder builder, IEnvironmentNameProvider environmentNameProvider)
    {
        if (environmentNameProvider.IsDebug)
        {
            builder.RegisterType<DebugCachedServiceAvailabilityChecker>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
        else
        {
            builder.RegisterType<CachedServiceAvailabilityChecker>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
    }

    /// <summary>
    /// With no SingleInstance, each consumer gets its own WindowsServiceProvider.
    /// </summary>
    private static void RegisterCommon(ContainerBuilder builder)
    {
        builder.RegisterType<WindowsServiceProvider>()
            .AsImplementedInterfaces();
    }

    /// <summary>
    /// Returns a new object on each call; only the Windows service name differs between debug and
    /// other environments.
    /// </summary>
    private HubConnectionOptions CreateAntivirusHubConnectionOptions()
    {
        if (!EnvironmentNameProvider.IsDebug)
        {
            return new HubConnectionOptions
            {
                ServiceName = "TelleRenService"
            };
        }

        return new HubConnectionOptions
        {
            ServiceName = "CalvelixDebugAntivirusService"
        };
    }

    /// <summary>
    /// In debug, every lowercase "debug" in the path becomes "release", so a build folder like
    /// ...\bin\debug\ yields ...\bin\release\Acs\acs.exe. String.Replace is case-sensitive here, so
    /// "Debug" in another case is left as is.
    /// </summary>
    private string GetAcsToolPath()
    {
        var appPath = GetAppDirectoryPath();

        if (EnvironmentNameProvider.IsDebug)
        {
            appPath = appPath.Replace("debug", "release");
        }

        var acsToolPath = Path.Combine(appPath, "Acs", "acs.exe");

        _logger.Info("AcsTool path: " + acsToolPath);

        return acsToolPath;
    }

    /// <summary>
    /// Get returns null when the section is missing, and a with expression on null throws
    /// NullReferenceException, so the section must be present. EventId and EventPath override
    /// whatever the configuration holds.
    /// </summary>
    private AntivirusServiceStartUpMonitorOptions CreateAntivirusServiceOptions()
    {
        return Configuration.GetSection("AntivirusHubConnectionManager").Get<AntivirusServiceStartUpMonitorOptions>() with
        {
            EventId = 48231,
            EventPath = "Application"
        };
    }

    private static AntivirusServiceInstallationOptions CreateInstallationOptions()
    {
        // The base folder is chosen by EnvironmentWrapper. The installer path is that folder plus
        // Calvelix\AntivirusSetup.
        var specialFolder = EnvironmentWrapper.GetApplicationSpecialFolder;
        var path = Path.Combine(Environment.GetFolderPath(specialFolder), "Calvelix", "AntivirusSetup");

        return new AntivirusServiceInstallationOptions
        {
            InstallerPath = path
        };
    }

    /// <summary>
    /// Each call builds a new object with the same fixed local hub address, so the two callers in
    /// Load get equal but distinct instances.
    /// </summary>
    private static ConnectionOptions CreateAntivirusConnectionOptions()
    {
        return new ConnectionOptions("http://localhost:34615/telleren");
    }

    private NamedPipeAuthenticationOptions CreateNamedPipeAuthenticationOptions()
    {
        // The "AntivirusNamedPipeAuthentication" section must exist, for the same reason as the
        // service options. PipeName is always forced to the antivirus service's authentication
        // pipe, whatever the configuration says.
        return Configuration.GetSection("AntivirusNamedPipeAuthentication").Get<NamedPipeAuthenticationOptions>() with
        {
            PipeName = "av-calvelix-authentication-pipe"
        };
    }
}
