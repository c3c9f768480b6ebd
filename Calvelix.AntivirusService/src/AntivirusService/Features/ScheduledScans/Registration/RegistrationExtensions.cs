/*
 * Registers the scheduled-scan feature in an Autofac container: options bound from the
 * "ScheduledScanOptions" configuration section, the hub, repositories, process managers, the
 * starter, the queue, providers and Quartz-backed scheduled jobs. Most components are single
 * instances, so any state they hold is shared by everyone who resolves them. The settings
 * repository, queue and providers use Autofac's default per-dependency lifetime instead.
 * RegisterScheduledScans is the entry point, and it registers the jobs last.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using TelleRen.Persistence.EntityFramework.Repositories;
using Calvelix.AntivirusService.Features.ScheduledScans.Hubs;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.AntivirusService.Features.ScheduledScans.Options;
using Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;
using Calvelix.AntivirusService.Features.ScheduledScans.Providers;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Registration;

public static class RegistrationExtensions
{
    public static void RegisterScheduledScans(
        this ContainerBuilder builder,
        IConfiguration configuration)
    {
        // The helper is called through its full namespace because, inside this class, an
        // unqualified RegistrationExtensions would resolve to this class itself.
        Calvelix.Utilities.RegistrationExtensions.RegisterOptions<ScheduledScanOptions>(builder, configuration, "ScheduledScanOptions");

        builder.RegisterType<ScheduledScanHub>().AsSelf().SingleInstance();

        // The repository is exposed only as the persistence interface, so resolving the concrete
        // ScheduledScanRepository type directly would fail.
        builder.RegisterType<ScheduledScanRepository>().As<TelleRen.Persistence.Contracts.ScheduledScans.IScheduledScanRepository>().SingleInstance();
        builder.RegisterType<ScheduledScansSettingsRepository>().AsImplementedInterfaces();

        builder.RegisterType<ScanScheduleManager>().AsSelf().SingleInstance();
        builder.RegisterType<ScheduledScanNotificationScheduleManager>().AsSelf().SingleInstance();
        builder.RegisterType<ScheduledScansQueueManager>().AsSelf().SingleInstance();

        builder.RegisterType<ScheduledScanStarter>().AsImplementedInterfaces().SingleInstance();

        builder.RegisterType<ScheduledScansStartupManager>().SingleInstance();

        // Without SingleInstance, Autofac builds a new queue for each dependency that resolves it,
        // so each consumer holds its own slot.
        builder.RegisterType<ScheduledScanQueue>().AsImplementedInterfaces();

        builder.RegisterType<MissedScheduledScanProvider>().AsImplementedInterfaces();
        builder.RegisterType<ScheduledScanTimeProvider>().AsImplementedInterfaces();
        
        builder.RegisterType<ScheduledScansMigrationManager>().AsSelf().SingleInstance();
        
        RegisterScheduledJobs(builder);
    }

    /// <summary>
    /// Each job is registered together with its data type through the Quartz scheduling extension.
    /// </summary>
    private static void RegisterScheduledJobs(this ContainerBuilder builder)
    {
        builder.RegisterScheduledJob<StartMissedScheduledScansJob, StartMissedScheduledScansJobData>();
        builder.RegisterScheduledJob<StartDelayedScanJob, StartDelayedScanJobData>();
        builder.RegisterScheduledJob<StartScheduledScanJob, StartScheduledScanJobData>();
        builder.RegisterScheduledJob<NotifyMissedScheduledScanStartingSoonJob, NotifyMissedScheduledScanStartingSoonJobData>();
        builder.RegisterScheduledJob<NotifyDelayedScheduledScanStartingSoonJob, NotifyDelayedScheduledScanStartingSoonJobData>();
        builder.RegisterScheduledJob<NotifyScheduledScanStartingSoonJob, NotifyScheduledScanStartingSoonJobData>();
    }
}
