/*
 * Wires the endpoint-protection components into an Autofac container through one public extension
 * method that calls private registration helpers in a fixed sequence. Most components are
 * registered as shared singletons exposed only through the interfaces they implement. Option
 * objects are built here from literal values and registered as ready-made instances of their
 * concrete class. Apart from those option objects, nothing is constructed at registration time:
 * Autofac builds the other types lazily on first resolution and fills their constructor arguments
 * from the other registrations here. The Windows service provider is the one type registered
 * without single-instance sharing.
 */
using Autofac;
using TelleRen.Core.Configuration;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Connection;
using TelleRen.Core.EndPointProtection.Notifiers;
using TelleRen.Core.EngineConnection;
using TelleRen.Core.EndPointProtection.Options;
using TelleRen.Core.EngineConnection.Options;
using TelleRen.Core.Quarantine;
using TelleRen.Core.RealtimeProtection;
using TelleRen.Core.Scanning;
using TelleRen.Core.Scanning.Options;
using TelleRen.Core.Update;
using Calvelix.Utilities.OperatingSystem;
using System;

namespace TelleRen.Core.Registration
{
    public static class AutofacRegistrationExtensions
    {
        /// <summary>
        /// Entry point for callers holding a ContainerBuilder. The order of the helper calls
        /// matters only where two registered types expose the same interface, because Autofac then
        /// makes the last registration the default. Calling this method twice adds duplicate
        /// registrations instead of replacing the first set.
        /// </summary>
        public static void RegisterEndpointProtection(this ContainerBuilder builder)
        {
            builder.RegisterWindowsServices();

            builder.RegisterEppConnectionAndConfiguration();

            builder.RegisterDefaultEppConfigurator();

            builder.RegisterScanning();

            builder.RegisterRealtimeProtection();

            builder.RegisterNetProtection();

            builder.RegisterUpdater();

            builder.RegisterLicense();

            builder.RegisterAmsi();

            builder.RegisterQuarantine();
        }

        private static void RegisterWindowsServices(this ContainerBuilder builder)
        {
            // With no SingleInstance, Autofac's default instance-per-dependency lifetime applies,
            // so every component that depends on its interfaces receives its own new
            // WindowsServiceProvider.
            builder
                .RegisterType<WindowsServiceProvider>()
                .AsImplementedInterfaces();
        }
        
        private static void RegisterEppConnectionAndConfiguration(this ContainerBuilder builder)
        {
            // The pipe address and the one-second span are fixed here rather than read from
            // configuration, so changing them means changing this code.
            EppConnectionOptions eppConnectionOptions = new EppConnectionOptions(
                "net.pipe://./pipe/at_antivirus_epp",
                TimeSpan.FromSeconds(1));

            // Argument order must match the EppConnectorOptions constructor: the two strings share
            // a type and so do the two TimeSpans, so a swap would still compile.
            EppConnectorOptions eppConnectorOptions = new EppConnectorOptions(
                "pad_antivirus_windows_service.exe",
                "$MyDir/../mg/ps/run.antivirus.ps1",
                TimeSpan.FromMinutes(10),
                TimeSpan.FromSeconds(1));

            // RegisterInstance exposes the object only as its concrete class, so dependents must
            // request EppConnectionOptions itself, and each of them receives this same prebuilt
            // object.
            builder
                .RegisterInstance(eppConnectionOptions)
                .SingleInstance();

            builder
                .RegisterInstance(eppConnectorOptions)
                .SingleInstance();

            // AsImplementedInterfaces exposes EppConnection only through its interfaces, so a
            // constructor that asks for the concrete class would fail to resolve. SingleInstance
            // makes every dependent share one connection object.
            builder
                .RegisterType<EppConnection>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<ConnectedClientProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<EppEngineConnector>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterDefaultEppConfigurator(this ContainerBuilder builder)
        {
            builder
                .RegisterType<DefaultEppConfigurator>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterScanning(this ContainerBuilder builder)
        {
            builder
                .RegisterInstance(new ManualScannerOptions(TimeSpan.FromMilliseconds(100)))
                .SingleInstance();
            
            builder
                .RegisterType<ScannerEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<ScannerEppNotifier>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            builder
                .RegisterType<ManualScanner>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterRealtimeProtection(this ContainerBuilder builder)
        {
            builder
                .RegisterType<RealtimeProtectionEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<RealtimeProtectionConfigurationEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<RealtimeProtectionEppNotifier>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            // Putting SingleInstance before AsImplementedInterfaces changes nothing, because these
            // fluent calls set independent registration settings.
            builder
                .RegisterType<EppRealtimeProtectionScanner>()
                .SingleInstance()
                .AsImplementedInterfaces();
            
            builder
                .RegisterType<EppRealtimeProtectionStatistics>()
                .SingleInstance()
                .AsImplementedInterfaces();
        }

        private static void RegisterNetProtection(this ContainerBuilder builder)
        {
            builder
                .RegisterType<NetProtectionClient>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterUpdater(this ContainerBuilder builder)
        {
            // Follows the same pattern as the EPP connection: a literal pipe address wrapped in an
            // options instance that dependents resolve by its concrete type.
            UpdaterOptions updaterOptions = new UpdaterOptions("net.pipe://./pipe/at.updater");
            
            builder
                .RegisterInstance(updaterOptions)
                .SingleInstance();
            
            builder
                .RegisterType<UpdaterEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<UpdaterEppNotifier>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            builder
                .RegisterType<EppUpdater>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterLicense(this ContainerBuilder builder)
        {
            builder
                .RegisterType<LicenseEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterAmsi(this ContainerBuilder builder)
        {
            builder
                .RegisterType<AmsiEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        private static void RegisterQuarantine(this ContainerBuilder builder)
        {
            builder
                .RegisterType<QuarantineEppClient>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<QuarantineEppNotifier>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            builder
                .RegisterType<Quarantiner>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
    }
}
