/*
 * Keeps a scan job scheduler in step with stored scan schedules, subscription state, engine
 * connection and power events. All scheduler work goes through the Execute method of a Locked
 * wrapper. Starting does nothing if the scheduler already runs; otherwise it loads enabled
 * schedules from the repository, adds a recurring job per schedule, a one-off job per delay still
 * in the future and a missed-scan job, then starts with the configured delay. Each job added or
 * removed is followed by publishing a matching event. Subscription deactivation and engine
 * connection failure both stop the scheduler.
 */
namespace Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AntivirusService.Contracts.ScheduledScans.Models;
using AntivirusService.Contracts.Setup.Models;
using AntivirusService.Features.EngineConnection.Events;
using AntivirusService.Features.ScheduledScans.Events;
using AntivirusService.Features.ScheduledScans.Jobs.Data;
using AntivirusService.Features.ScheduledScans.Mappers;
using AntivirusService.Features.ScheduledScans.Options;
using AntivirusService.Features.Setup.Queries;
using AntivirusService.Features.Subscription.Events;
using AntivirusService.HostingEnvironment.Events;
using AntivirusService.HostingEnvironment.System;
using TelleRen.Persistence.Contracts.ScheduledScans;
using MediatR;
using Calvelix.Messaging;
using Utilities;
using Utilities.Scheduling.QuartzScheduler;
using Utilities.Timing;

public class ScanScheduleManager :
    IHandle<ScheduledScanUpdated>,
    IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusSubscriptionDeactivated>,
    IHandle<ScheduledScanDelayed>,
    IHandle<PowerEvent>,
    IHandle<AntivirusEngineConnectionFailed>,
    IHandle<AntivirusEngineConnected>
{
    /// <summary>
    /// Every handler and helper reaches the scheduler only through this wrapper's Execute, never
    /// through the raw instance.
    /// </summary>
    private readonly Locked<IScheduler> _scanScheduler;
    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly ScheduledScanOptions _options;
    private readonly ITimeProvider _timeProvider;
    private readonly IMediator _mediator;

    public ScanScheduleManager(
        IScheduler scheduler,
        IScheduledScanRepository scheduledScanRepository,
        IEventAggregator eventAggregator,
        ITimeProvider timeProvider,
        ScheduledScanOptions options,
        IMediator mediator)
    {
        _scanScheduler = new Locked<IScheduler>(scheduler);
        _scheduledScanRepository = scheduledScanRepository;
        _eventAggregator = eventAggregator;
        _timeProvider = timeProvider;
        _options = options;
        _mediator = mediator;
        // Registers this instance with the aggregator so that the IHandle messages listed on the
        // class are delivered to it.
        eventAggregator.Subscribe(this, true);
    }


    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        // Unlike subscription activation, a connected engine starts scheduling without checking
        // the setup state first.
        await StartScanScheduler(_options.SchedulingStartDelay);
    }


    public async Task HandleAsync(AntivirusEngineConnectionFailed message, CancellationToken cancellationToken)
    {
        await StopScanScheduler();
    }

    public async Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        var antivirusSetupRequired = await IsAntivirusSetupRequired();
        // While setup is not finished nothing is scheduled here; a later AntivirusEngineConnected
        // still starts the scheduler.
        if (antivirusSetupRequired)
        {
            return;
        }

        await StartScanScheduler(_options.SchedulingStartDelay);
    }

    public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        await StopScanScheduler();
    }

    public async Task HandleAsync(PowerEvent message, CancellationToken cancellationToken)
    {
        // Only a non-Inactive power state re-adds the missed-scan job, after SchedulingStartDelay;
        // this path does not check whether the scheduler has started.
        if (message.PowerState is MachineState.Inactive)
        {
            return;
        }

        var antivirusSetupRequired = await IsAntivirusSetupRequired();
        if (antivirusSetupRequired)
        {
            return;
        }

        await _scanScheduler.Execute(s => AddFindMissedScanSchedulesJob(s, _options.SchedulingStartDelay));
    }

    public async Task HandleAsync(ScheduledScanDelayed message, CancellationToken cancellationToken)
    {
        // The delay time from the message is passed on unchanged, and a DelayedScanScheduled event
        // follows the job.
        await _scanScheduler.Execute(async scheduler => { await AddDelayedScanJob(scheduler, message.Id, message.DelayedUntil); });
    }

    public Task HandleAsync(ScheduledScanUpdated message, CancellationToken cancellationToken)
    {
        return _scanScheduler
            .Execute(async s =>
            {
                // Any pending delayed run is removed first, so every update, whether it enables,
                // disables or moves the schedule, cancels an earlier postponement.
                await RemoveStartDelayedScanJob(s, message.ScheduledScanId);

                if (message.IsEnabled is false)
                {
                    await RemoveStartScheduledScanJob(s, message.ScheduledScanId);
                    return;
                }

                // Days arrive already parsed in the message, unlike stored schedules, which go
                // through the mapper.
                var scanSchedule = new CronSchedule(message.Hour, message.Minute, message.Days);
                await AddStartScheduledScanJob(s, message.ScheduledScanId, scanSchedule);
            });
    }

    private Task StartScanScheduler(TimeSpan schedulingStartDelay)
    {
        return _scanScheduler
            .Execute(async scheduler =>
            {
                // Makes repeated start requests harmless: once running, no jobs are re-added and
                // the delay is not applied again.
                var isSchedulerStarted = await scheduler.GetIsSchedulerStarted();
                if (isSchedulerStarted)
                {
                    return;
                }

                var enabledScheduledScans = await _scheduledScanRepository.GetEnabledScheduledScans();

                await AddScheduleScanJobs(scheduler, enabledScheduledScans);
                await AddDelayedScheduleScanJobs(scheduler, enabledScheduledScans);
                // The missed-scan job gets zero delay of its own; the wait before anything runs
                // comes from the scheduler start delay.
                await AddFindMissedScanSchedulesJob(scheduler, TimeSpan.Zero);
                await scheduler.Start(schedulingStartDelay);
            });
    }

    private async Task AddDelayedScheduleScanJobs(
        IScheduler scheduler,
        List<ScanSchedule> enabledScheduledScans)
    {
        // Only delays still in the future are kept; a null DelayedUntil compares as false and
        // drops out, so the later null-forgiving access never sees null.
        var scheduledScansDelayed = enabledScheduledScans
            .Where(s => s.DelayedUntil > _timeProvider.NowUtc());

        foreach (var scan in scheduledScansDelayed)
        {
            // The stored value is relabelled as UTC without any conversion, so it must already
            // hold UTC time.
            var delayedUntil = DateTime.SpecifyKind(scan.DelayedUntil!.Value, DateTimeKind.Utc);
            await AddDelayedScanJob(scheduler, scan.Id, delayedUntil);
        }
    }

    private async Task AddDelayedScanJob(
        IScheduler scheduler,
        int scheduleId,
        DateTimeOffset delayedUntil)
    {
        // The job data carries only the schedule Id, so each schedule has at most one delayed job
        // key.
        var jobData = new StartDelayedScanJobData { Id = scheduleId };

        await scheduler.AddOrUpdateJob(jobData, delayedUntil);
        await _eventAggregator.PublishAsync(new DelayedScanScheduled { Id = scheduleId, DelayedUntil = delayedUntil });
    }

    private async Task AddScheduleScanJobs(IScheduler scheduler, IEnumerable<ScanSchedule> enabledScheduledScans)
    {
        var schedulesWithId = enabledScheduledScans
            .Select(scan =>
            {
                // Stored Days are a string and are parsed into days of the week before building
                // the cron schedule.
                var cronSchedule = new CronSchedule(scan.Hour, scan.Minute, ScheduledScanModelMapper.ParseDaysOfWeek(scan.Days));

                return (scan.Id, cronSchedule);
            })
            .ToList();

        foreach (var (id, scanSchedule) in schedulesWithId)
        {
            await AddStartScheduledScanJob(scheduler, id, scanSchedule);
        }
    }

    private async Task AddStartScheduledScanJob(
        IScheduler scheduler,
        int id,
        CronSchedule schedule)
    {
        var jobData = new StartScheduledScanJobData { Id = id };

        await scheduler.AddOrUpdateJob(jobData, schedule);
        await _eventAggregator.PublishAsync(new ScanScheduled { ScanId = id });
    }

    private async Task RemoveStartScheduledScanJob(IScheduler scheduler, int id)
    {
        var jobData = new StartScheduledScanJobData { Id = id };

        await scheduler.RemoveJob(jobData);
        await _eventAggregator.PublishAsync(new ScanUnscheduled { ScanId = id });
    }

    private async Task RemoveStartDelayedScanJob(IScheduler scheduler, int scanId)
    {
        var jobData = new StartDelayedScanJobData { Id = scanId };

        await scheduler.RemoveJob(jobData);
        await _eventAggregator.PublishAsync(new DelayedScanUnscheduled { ScanId = scanId });
    }

    private async Task AddFindMissedScanSchedulesJob(IScheduler scheduler, TimeSpan delay)
    {
        // This job data has no Id, so there is a single missed-scan job that each call adds or
        // updates.
        var jobData = new StartMissedScheduledScansJobData();

        await scheduler.AddOrUpdateJob(jobData, delay);
        await _eventAggregator.PublishAsync(new MissedScansScheduled { Delay = delay });
    }

    private async Task<bool> IsAntivirusSetupRequired()
    {
        // The setup state is fetched through the mediator on every call, not cached.
        var setupState = await _mediator.Send(new AntivirusSetupStateQuery());

        // Every state other than Setup, including unknown ones, counts as setup still
        // required.
        return setupState is not EngineSetupState.Setup;
    }

    private async Task StopScanScheduler()
    {
        // Stop is called without checking whether the scheduler was started.
        await _scanScheduler.Execute(async s => { await s.Stop(); });
    }
}
