/*
 * Registers the VPN session statistics services with Autofac: the two managers, the analytics
 * trackers, the session analytics options built from configuration, and the synchronization
 * pipeline. The managers, trackers and options are single instances shared by every consumer. The
 * synchronization jobs have no lifetime set, so a new one is created each time one is resolved.
 * Synchronizers for VpnSessionStatisticsEntity get a composite job that runs the API job as its
 * main job and the JSON file job as its optional one.
 */
using System.IO;
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Application;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;
using Calvelix.Vpn.VpnSessionStatistics.Managers;
using Calvelix.Vpn.VpnSessionStatistics.Options;
using Calvelix.Vpn.VpnSessionStatistics.Synchronization;
using Calvelix.Vpn.VpnSessionStatistics.Synchronization.Jobs;
using Calvelix.Vpn.VpnSessionStatistics.Trackers;
using Calvelix.VPN.VpnSessionStatistics.Trackers;
using VpnSessionStatisticsEntity = Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics;

namespace Calvelix.Vpn.VpnSessionStatistics.Registration
{
    public static class RegistrationExtensions
    {
        public static void RegisterVpnSessionStatistics(this ContainerBuilder builder, IConfiguration configuration)
        {
            builder.RegisterType<VpnStatisticsSynchronizationManager>().SingleInstance();
            builder.RegisterType<VpnStatisticsCleanUpManager>().SingleInstance();

            RegisterTrackers(builder);
            RegisterSynchronization(builder);
            RegisterSessionAnalyticsOptions(builder, configuration);

            builder.RegisterType<NoNetAnalyticsTracker>().SingleInstance();
            builder.RegisterType<SelfHealAnalyticsTracker>().SingleInstance();
        }

        private static void RegisterSessionAnalyticsOptions(ContainerBuilder builder, IConfiguration configuration)
        {
            // The configuration section is read once here, when registration runs, and not when
            // the options are first resolved.
            var sessionAnalyticsOptions = configuration.CreateOptions<SessionAnalyticsOptions>("SessionAnalyticsOptions");
            // Because of SingleInstance this factory runs once, on first resolution, so
            // AppSettings must be resolvable by then. An AppDataDirectory of C:\Data gives a
            // FileSyncPath of C:\Data\vpnSessions.json.
            builder.Register(c =>
            {
                var appSettings = c.Resolve<AppSettings>();
                var fileSyncPath = Path.Combine(appSettings.AppDataDirectory, "vpnSessions.json");

                // The with expression makes a copy of the bound options with only FileSyncPath
                // replaced, so any FileSyncPath given in configuration is overridden.
                return sessionAnalyticsOptions with {FileSyncPath = fileSyncPath};
            }).AsSelf().SingleInstance();
        }

        private static void RegisterTrackers(ContainerBuilder builder)
        {
            // This tracker is exposed only through its interfaces, so it cannot be resolved by its
            // concrete type.
            builder.RegisterType<SessionAnalyticsTracker>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<AppAnalyticsTracker>().SingleInstance();
            builder.RegisterType<DeviceAnalyticsTracker>().SingleInstance();
            builder.RegisterType<SourceAnalyticsTracker>().SingleInstance();
            builder.RegisterType<VpnEntryAnalyticsTracker>().SingleInstance();
            builder.RegisterType<VpnExitAnalyticsTracker>().SingleInstance();
            builder.RegisterType<ConnectionAnalyticsTracker>().SingleInstance();
            // Registered as both itself and its interfaces, so consumers asking for either get the
            // same shared instance.
            builder.RegisterType<IpRotatorAnalyticsTracker>().AsSelf().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<PauseAnalyticsTracker>().SingleInstance();
            builder.RegisterType<DisconnectAnalyticsTracker>().SingleInstance();
            builder.RegisterType<ConnectionErrorAnalyticsTracker>().SingleInstance();
            builder.RegisterType<UnexpectedDisconnectAnalyticsTracker>().SingleInstance();
            builder.RegisterType<ReconnectAnalyticsTracker>().SingleInstance();
            builder.RegisterType<InitialSettingsTracker>().SingleInstance();
            builder.RegisterType<DnsErrorAnalyticsTracker>().SingleInstance();
            builder.RegisterType<UserRatingTracker>().SingleInstance();
            builder.RegisterType<ConnectionAttemptsAnalyticsTracker>().SingleInstance();
            builder.RegisterType<OsEventsTracker>().SingleInstance();
            builder.RegisterType<RestrictedStateAnalyticsTracker>().SingleInstance();
            builder.RegisterType<QuantumStatusAnalyticsTracker>().SingleInstance();
        }

        private static void RegisterSynchronization(ContainerBuilder builder)
        {
            // Unlike the JSON file job, which can be resolved only by its own type, this job is
            // also exposed through its interfaces.
            builder.RegisterType<ApiSessionSynchronizationJob>().AsSelf().AsImplementedInterfaces();
            builder.RegisterType<JsonFileSessionSynchronizationJob>().AsSelf();

            // The API job is the composite's main job and the JSON file job its single optional
            // job. The file write therefore depends on the API result, as the composite decides.
            builder.Register(c => new MainWithOptionalSessionSynchronizationJob(
                c.Resolve<ApiSessionSynchronizationJob>(),
                c.Resolve<JsonFileSessionSynchronizationJob>())).AsSelf();

            // Synchronizers for other entity types come from this open generic registration, and
            // their constructor arguments are resolved normally.
            builder.RegisterGeneric(typeof(VpnStatisticsSynchronizer<>)).As(typeof(ISessionStatsSynchronizer<>));
            // This closed registration comes after the open generic one, so Autofac uses it for
            // VpnSessionStatisticsEntity. WithParameter matches the constructor parameter by its
            // type and supplies the composite job in place of ordinary resolution.
            builder.RegisterType<VpnStatisticsSynchronizer<VpnSessionStatisticsEntity>>().As<ISessionStatsSynchronizer<VpnSessionStatisticsEntity>>()
                .WithParameter((parameter, _) => parameter.ParameterType == typeof(ISessionStatsSynchronizationJob), (_, c) => c.Resolve<MainWithOptionalSessionSynchronizationJob>());
        }
    }
}
