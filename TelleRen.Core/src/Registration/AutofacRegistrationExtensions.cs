/*
 * Builds the Autofac registrations for the endpoint protection component.
 * RegisterEndpointProtection binds three option objects from configuration and registers them as
 * instances. It then calls one private helper per feature to register that feature's types. Most
 * types are exposed through all their interfaces, and many as SingleInstance, so each consumer of
 * those interfaces shares one object per container. A named certificate validator is passed to
 * EppInstaller by key. A debug flag picks which file protection client is registered.
 */
using System.IO;
using System.Runtime.Versioning;
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Configuration;
using NLog;
using TelleRen.Core.Common;
using TelleRen.Core.EndPointProtection;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Connection;
using TelleRen.Core.EndPointProtection.Connection.Wrappers;
using TelleRen.Core.EndPointProtection.Service;
using TelleRen.Core.EngineConnection;
using TelleRen.Core.EngineConnection.Options;
using TelleRen.Core.Exclusions;
using TelleRen.Core.ExternalDevices;
using TelleRen.Core.License;
using TelleRen.Core.NetProtection;
using TelleRen.Core.Quarantine;
using TelleRen.Core.RealtimeProtection;
using TelleRen.Core.Scanning;
using TelleRen.Core.Scanning.Options;
using TelleRen.Core.Scanning.ScanProgressStrategies;
using TelleRen.Core.Setup;
using TelleRen.Core.Update;
using TelleRen.Core.WebcamProtection.WebcamActivityReporting;
using TelleRen.Core.WindowsSecurity;
using TelleRen.Core.Configuration;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;

namespace TelleRen.Core.Registration
{
    /// <summary>
    /// Each helper is an extension on ContainerBuilder, so it only records registrations; nothing
    /// is constructed until the container is built and a service is resolved.
    /// </summary>
    public static class AutofacRegistrationExtensions
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The named registration in RegisterCommon and the ResolvedParameter.ForKeyed lookup in
        /// RegisterSetup both use this key, so the two must keep the same string or EppInstaller
        /// cannot get its validator.
        /// </summary>
        private const string DalrotiaCertificateValidatorKey = "dalrotiaCertificateValidator";

        /// <summary>
        /// The option objects are bound before any registration and handed to the container as
        /// ready instances, so every consumer receives that same object. RegisterWebcamProtection
        /// is not called here and must be invoked separately if sensor monitoring is wanted.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static void RegisterEndpointProtection(
            this ContainerBuilder builder,
            IConfiguration configuration,
            string installationDirectory,
            string appDataDirectory,
            string uiAppPath,
            string cacAppPath,
            string avServicePath,
            EnvironmentNameProvider environmentNameProvider)
        {
            var eppConnectionOptions = CreateEppConnectionOptions(configuration);
            var eppConnectorOptions = CreateEppConnectorOptions(configuration);
            // The installer options mix configured values with the paths passed in by the caller;
            // see CreateEppInstallerOptions for which fields are overwritten.
            var eppInstallerOptions = CreateEppInstallerOptions(configuration, installationDirectory, appDataDirectory, uiAppPath, cacAppPath, avServicePath);

            builder.RegisterInstance(eppConnectionOptions).SingleInstance();
            builder.RegisterInstance(eppConnectorOptions).SingleInstance();
            builder.RegisterInstance(eppInstallerOptions).SingleInstance();

            // Autofac resolves dependencies lazily at resolve time, so these helpers may register
            // a type before or after the types it depends on.
            builder.RegisterCommon();
            builder.RegisterSetup();
            builder.RegisterConnection();
            builder.RegisterConfiguration(environmentNameProvider);
            builder.RegisterManualScanner(configuration);
            builder.RegisterRealtimeProtection();
            builder.RegisterNetProtection();
            builder.RegisterUpdate();
            builder.RegisterLicensing();
            builder.RegisterQuarantine();
            builder.RegisterProductInformation();
            builder.RegisterExclusions();
            builder.RegisterFirewall();
            builder.RegisterWsc();
            builder.RegisterExternalDevice();
        }

        /// <summary>
        /// Public, but RegisterEndpointProtection already calls it; calling it again adds a second
        /// registration for the same interfaces, where Autofac gives the last one for a single
        /// resolve and both for a collection.
        /// </summary>
        public static void RegisterWsc(this ContainerBuilder builder)
        {
            builder.RegisterType<WscEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<WscConfigurator>().AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// Public and not called by RegisterEndpointProtection, so it is the only path to the
        /// sensor activity registrations.
        /// </summary>
        public static void RegisterWebcamProtection(this ContainerBuilder builder)
        {
            builder.RegisterSensorActivityMonitoring();
        }

        private static EppInstallerOptions CreateEppInstallerOptions(IConfiguration configuration, string installationDirectory, string appDataDirectory, string uiAppPath, string cacAppPath,
            string avServicePath)
        {
            // Get<T> returns null when the section is absent, and the next line would then throw,
            // so the EppInstallerOptions section must exist in configuration.
            var eppInstallerOptions = configuration.GetSection(EppInstallerOptions.ConfigurationSection).Get<EppInstallerOptions>();
            eppInstallerOptions.InstallationDirectoryPath = installationDirectory;
            eppInstallerOptions.AppDataDirectoryPath = appDataDirectory;
            eppInstallerOptions.UiAppPath = uiAppPath;
            eppInstallerOptions.CacAppPath = cacAppPath;
            // Replaces any configured lists with one entry each; for a service path
            // C:\App\Service\av.exe the trusted process is that file and the protected directory
            // is C:\App\Service.
            eppInstallerOptions.TrustedProcesses = new[] { avServicePath };
            eppInstallerOptions.ProtectedDirectories = new[] { Path.GetDirectoryName(avServicePath) };

            return eppInstallerOptions;
        }

        private static EppConnectionOptions CreateEppConnectionOptions(IConfiguration configuration)
        {
            // Binds the section as is; when the section is absent the result is null and is passed
            // on unchecked to RegisterInstance.
            return configuration.GetSection(EppConnectionOptions.ConfigurationSection).Get<EppConnectionOptions>();
        }

        private static EppConnectorOptions CreateEppConnectorOptions(IConfiguration configuration)
        {
            // Same binding pattern as CreateEppConnectionOptions, with the same null result when
            // the section is missing.
            return configuration.GetSection(EppConnectorOptions.ConfigurationSection).Get<EppConnectorOptions>();
        }

        /// <summary>
        /// Both types are singletons, so the callback and the monitor each exist once per
        /// container.
        /// </summary>
        private static void RegisterSensorActivityMonitoring(this ContainerBuilder builder)
        {
            builder.RegisterType<SensorActivityReportCallback>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<SensorActivityMonitor>().AsImplementedInterfaces().SingleInstance();
        }

        [SupportedOSPlatform("windows")]
        private static void RegisterCommon(this ContainerBuilder builder)
        {
            // No lifetime is given, so Autofac's default applies and each resolve creates a new
            // instance; the same holds for the other registrations in this method.
            builder.RegisterType<WindowsServiceProvider>().AsImplementedInterfaces();
            builder.RegisterType<ProcessStarter>().AsImplementedInterfaces();
            // This is a named registration without AsImplementedInterfaces. A plain resolve of the
            // interface does not return this validator; it is reachable only through
            // DalrotiaCertificateValidatorKey.
            builder.RegisterType<DalrotiaCertificateValidator>().Named(DalrotiaCertificateValidatorKey, typeof(IDalrotiaCertificateValidator));
            builder.RegisterType<ExtendedValidationCertificateValidator>().AsImplementedInterfaces();
            builder.RegisterType<EppServiceDetector>().AsImplementedInterfaces();
            builder.RegisterType<ProductInformationProvider>().AsImplementedInterfaces();
        }

        private static void RegisterSetup(this ContainerBuilder builder)
        {
            builder.RegisterType<InstallerConfigurationGenerator>().AsImplementedInterfaces();
            // The keyed parameter fills EppInstaller's IDalrotiaCertificateValidator dependency
            // from the named registration. Because EppInstaller is a singleton, it keeps the one
            // validator it received at first resolve.
            builder.RegisterType<EppInstaller>().AsImplementedInterfaces()
                .WithParameter(ResolvedParameter.ForKeyed<IDalrotiaCertificateValidator>(DalrotiaCertificateValidatorKey))
                .SingleInstance();
            builder.RegisterType<EppInstallationResultParser>().AsImplementedInterfaces();
        }

        private static void RegisterConnection(this ContainerBuilder builder)
        {
            // All connection types are singletons, so every feature client resolved from this
            // container goes through the same connection and connector objects.
            builder.RegisterType<EppClientFactory>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EppConnection>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ConnectedClientProvider>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EppEngineConnector>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterConfiguration(this ContainerBuilder builder, EnvironmentNameProvider environmentNameProvider)
        {
            builder.RegisterType<EngineConfigurationEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EppConfigurator>().AsImplementedInterfaces().SingleInstance();

            // Exactly one file protection client is registered, chosen once at registration time;
            // the debug choice is logged at Error level so it stands out in the logs.
            if (environmentNameProvider.IsDebug)
            {
                _logger.Error("!!!!!!!!!! Using debug file protection client !!!!!!!!!!");
                builder.RegisterType<DebugFileProtectionEppClient>().AsImplementedInterfaces().SingleInstance();
            }
            else
            {
                builder.RegisterType<FileProtectionEppClient>().AsImplementedInterfaces().SingleInstance();
            }
        }

        private static void RegisterManualScanner(this ContainerBuilder builder, IConfiguration configuration)
        {
            // Binds ManualScannerOptions from its configuration section before the scanner that
            // consumes it is registered.
            builder.RegisterOptions<ManualScannerOptions>(configuration, ManualScannerOptions.ConfigurationSection);
            builder.RegisterType<ScannerEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ManualScanner>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ScanProgressCalculatorFactory>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterRealtimeProtection(this ContainerBuilder builder)
        {
            builder.RegisterType<RealtimeProtectionEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<RealtimeProtectionConfigurationEppClient>().AsImplementedInterfaces().SingleInstance();
            // The realtime, AMSI and Sentry scanners are singletons. EppAmsiScanner subscribes to
            // its notifier in its constructor, so this gives one subscription per container.
            builder.RegisterType<EppRealtimeProtectionScanner>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EppAmsiScanner>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EppSentryScanner>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EppRealtimeProtectionStatistics>().AsImplementedInterfaces().SingleInstance();
            
            // The AMSI and Sentry clients are registered after the scanners; with lazy resolution
            // this order does not affect whether the scanners can be built.
            builder.RegisterAmsi();
            builder.RegisterSentry();
        }

        private static void RegisterNetProtection(this ContainerBuilder builder)
        {
            builder.RegisterType<NetProtectionEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<NetProtectionConfigurationEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<NetProtectionScanner>().AsImplementedInterfaces().SingleInstance();
            // The two configurators carry no lifetime, so each consumer gets its own fresh
            // instance, unlike the singleton clients and scanner above.
            builder.RegisterType<NetProtectionBlockingPagesConfigurator>().AsImplementedInterfaces();
            builder.RegisterType<DeniedAddressesConfigurator>().AsImplementedInterfaces();
        }

        private static void RegisterUpdate(this ContainerBuilder builder)
        {
            builder.RegisterType<UpdaterEppClient>().AsImplementedInterfaces().SingleInstance();
            // The updater and its client are singletons, so all update requests share one
            // EppUpdater instance.
            builder.RegisterType<EppUpdater>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterLicensing(this ContainerBuilder builder)
        {
            builder.RegisterType<LicenseEppClient>().AsImplementedInterfaces().SingleInstance();
            // The license manager and its client are singletons and shared by every consumer of
            // their interfaces.
            builder.RegisterType<AntivirusLicenseManager>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterAmsi(this ContainerBuilder builder)
        {
            builder.RegisterType<AmsiEppClient>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterSentry(this ContainerBuilder builder)
        {
            builder.RegisterType<SentryEppClient>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterQuarantine(this ContainerBuilder builder)
        {
            builder.RegisterType<QuarantineEppClient>().AsImplementedInterfaces().SingleInstance();
            // The quarantiner and its client are likewise single shared instances.
            builder.RegisterType<Quarantiner>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterProductInformation(this ContainerBuilder builder)
        {
            builder.RegisterType<ProductInformationEppClient>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterExclusions(this ContainerBuilder builder)
        {
            // The exclusion configurator and client are singletons, so exclusion settings go
            // through one shared object.
            builder.RegisterType<ExclusionConfigurator>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ScanExclusionEppClient>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterFirewall(this ContainerBuilder builder)
        {
            builder.RegisterType<FirewallConfigurationEppClient>().AsImplementedInterfaces().SingleInstance();
        }

        private static void RegisterExternalDevice(this ContainerBuilder builder)
        {
            builder.RegisterType<ExternalDeviceEppClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ExternalDeviceConfigurator>().AsImplementedInterfaces().SingleInstance();
            // The event watcher is a singleton, while ManagementEventWatcherFactory is created per
            // resolve, so the watcher holds the one factory instance it was built with.
            builder.RegisterType<ExternalDeviceEventWatcher>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ManagementEventWatcherFactory>().AsImplementedInterfaces();
        }
    }
}
