/*
 * Keeps "scan starting soon" notification jobs in step with scheduled, delayed and missed scans,
 * timing each job ScheduledScanStartingNotificationInterval before the scan itself. Engine
 * connection and subscription activation start the notification scheduler, and engine connection
 * failure or subscription deactivation stop it. Every access to the scheduler goes through the
 * Locked wrapper's Execute, so adding, removing, starting and stopping jobs all pass through one
 * point. Recurring jobs are built from the repository's stored schedule, not from the event, so
 * the schedule has to be readable when ScanScheduled and ScanUnscheduled arrive.
 */
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.AntivirusService.Features.Subscription.Events;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using Calvelix.AntivirusService.Features.ScheduledScans.Options;

namespace Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;

public class ScheduledScanNotificationScheduleManager :
    IHandle<DelayedScanUnscheduled>,
    IHandle<DelayedScanScheduled>,
    IHandle<ScanScheduled>,
    IHandle<ScanUnscheduled>,
    IHandle<MissedScansScheduled>,
    IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusSubscriptionDeactivated>,
    IHandle<AntivirusEngineConnectionFailed>,
    IHandle<AntivirusEngineConnected>
{
    /// <summary>
    /// Wraps the scheduler handed to the constructor; no other reference to it is kept, so the
    /// handlers below reach the scheduler only through Execute.
    /// </summary>
    private readonly Locked<IScheduler> _scanScheduler;
    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly ScheduledScanOptions _options;

    public ScheduledScanNotificationScheduleManager(
        IScheduler scanScheduler,
        IEventAggregator eventAggregator,
        IScheduledScanRepository scheduledScanRepository,
        ScheduledScanOptions options)
    {
        _scheduledScanRepository = scheduledScanRepository;
        _options = options;
        _scanScheduler = new Locked<IScheduler>(scanScheduler);
        // Subscribing inside the constructor makes the handlers live as soon as the instance
        // exists.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        await StartScheduledScanNotificationScheduler();
    }

    public async Task HandleAsync(AntivirusEngineConnectionFailed message, CancellationToken cancellationToken)
    {
        // Either stop event stops the scheduler, even if the other start condition still holds.
        await StopScheduledScanNotificationScheduler();
    }

    public async Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        await StartScheduledScanNotificationScheduler();
    }

    public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        await StopScheduledScanNotificationScheduler();
    }

    public async Task HandleAsync(DelayedScanScheduled message, CancellationToken cancellationToken) =>
        await _scanScheduler.Execute(async s =>
        {
            // For example, a scan delayed until 10:30 with a 5 minute interval gets its
            // notification at 10:25.
            var notifyAt = message.DelayedUntil.Add(-_options.ScheduledScanStartingNotificationInterval);

            await s.AddOrUpdateJob(new NotifyDelayedScheduledScanStartingSoonJobData
            {
                Id = message.Id
            }, notifyAt);
        });

    public async Task HandleAsync(DelayedScanUnscheduled message, CancellationToken cancellationToken) =>
        await _scanScheduler.Execute(async s =>
            await s.RemoveJob(new NotifyDelayedScheduledScanStartingSoonJobData
            {
                Id = message.ScanId
            }));

    public async Task HandleAsync(MissedScansScheduled message, CancellationToken cancellationToken)
    {
        await _scanScheduler.Execute(async s =>
        {
            // This job data carries no id, so every MissedScansScheduled event addresses the same
            // single notification job.
            var jobData = new NotifyMissedScheduledScanStartingSoonJobData();
            // For example, a 10 minute delay with a 5 minute interval schedules the job in 5
            // minutes, while a 3 minute delay gives a negative value and falls to the immediate
            // overload below.
            var delay = message.Delay.Add(-_options.ScheduledScanStartingNotificationInterval);

            if (delay > TimeSpan.Zero)
            {
                await s.AddOrUpdateJob(jobData,delay);    
            }
            else
            {
                // This runs only when no delayed job was added. The same job data is used in
                // both cases.
                await s.AddOrUpdateJob(jobData);
            }
        });
    }

    public async Task HandleAsync(ScanScheduled message, CancellationToken cancellationToken) =>
        await _scanScheduler.Execute(async scheduler =>
        {
            // The stored record supplies the days, hour, minute and type, so the job follows what
            // was persisted rather than the event contents.
            var storedScheduledScan =
                (await _scheduledScanRepository.GetScheduledScan(message.ScanId)).ToExternal();

            var jobData = ToJobData(storedScheduledScan);

            // The cron schedule is moved earlier by the notification interval; for example, a
            // Monday 02:00 scan with a 15 minute interval notifies at Monday 01:45.
            var cronSchedule = storedScheduledScan
                .ToCronSchedule()
                .ShiftBy(-_options.ScheduledScanStartingNotificationInterval);

            await scheduler.AddOrUpdateJob(jobData, cronSchedule);
        });

    public async Task HandleAsync(ScanUnscheduled message, CancellationToken cancellationToken) =>
        await _scanScheduler.Execute(async s =>
        {
            // The same job data (Id and ScanType) is rebuilt from the stored scan so RemoveJob
            // matches the job that ScanScheduled added.
            var storedScheduledScan =
                (await _scheduledScanRepository.GetScheduledScan(message.ScanId)).ToExternal();

            var jobData = ToJobData(storedScheduledScan);
            await s.RemoveJob(jobData);
        });

    private async Task StartScheduledScanNotificationScheduler() =>
        await _scanScheduler.Execute(async s =>
        {
            var isSchedulerStarted = await s.GetIsSchedulerStarted();

            // Engine connection and subscription activation both call this, so an already running
            // scheduler is left alone instead of being started twice.
            if (isSchedulerStarted) return;

            // For example, a 10 minute start delay and a 5 minute interval start the scheduler
            // after 5 minutes; a 2 minute start delay gives a negative value and starts it at
            // once.
            var delay = _options.SchedulingStartDelay - _options.ScheduledScanStartingNotificationInterval;
            if (delay > TimeSpan.Zero)
            {
                await s.Start(delay);
            }
            else
            {
                await s.Start();
            }
        });

    private async Task StopScheduledScanNotificationScheduler() =>
        await _scanScheduler.Execute(async s => await s.Stop());

    /// <summary>
    /// ScanScheduled and ScanUnscheduled both build their job data here, which keeps the add and
    /// the remove matching.
    /// </summary>
    private static NotifyScheduledScanStartingSoonJobData ToJobData(Contracts.ScheduledScans.Models.ScheduledScanModel scan) =>
        new()
        {
            Id = scan.Id,
            ScheduledScanType = scan.ScanType
        };
}
