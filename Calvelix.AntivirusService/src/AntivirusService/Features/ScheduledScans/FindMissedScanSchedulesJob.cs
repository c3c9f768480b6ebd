/*
 * Quartz job that finds scan schedules whose expected fire time passed without a run, and
 * publishes their ids as one ScheduledScansMissed event. Execute loads every stored schedule,
 * filters each one through IsMissed, and publishes only when at least one id remains. For an
 * enabled schedule, the check window starts at the later of its last scheduled time and its enable
 * time, and ends at the time provider's current time. A cron schedule built from the stored hour,
 * minute and days is then asked whether any fire time fell inside that window, and each decision
 * is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Quartz;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans;

public sealed class FindMissedScanSchedulesJob : IJob<FindMissedScanSchedulesJobData>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IEventAggregator _eventAggregator;

    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly ITriggerFactory _triggerFactory;

    public FindMissedScanSchedulesJob(IEventAggregator eventAggregator,
        IScheduledScanRepository scheduledScanRepository,
        ITriggerFactory triggerFactory,
        ITimeProvider timeProvider)
    {
        _eventAggregator = eventAggregator;
        _scheduledScanRepository = scheduledScanRepository;
        _triggerFactory = triggerFactory;
        _timeProvider = timeProvider;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        // Cancellation is checked only here, before any work starts; the repository call below
        // does not receive the token.
        if (context.CancellationToken.IsCancellationRequested) return;

        var missedSchedulerIds = await FindMissedScheduledScanIds();
        // An empty result publishes nothing, so subscribers only ever receive events with at least
        // one id.
        if (!missedSchedulerIds.Any()) return;

        await _eventAggregator.PublishAsync(new ScheduledScansMissed(missedSchedulerIds));
    }

    private async Task<List<int>> FindMissedScheduledScanIds()
    {
        var scheduledScans = await _scheduledScanRepository.GetScheduledScans();

        return scheduledScans
            .Where(IsMissed)
            .Select(s => s.Id)
            .ToList();
    }

    private bool IsMissed(ScanSchedule scheduledScan)
    {
        // A null EnabledAt marks the schedule as disabled, and such a schedule is never reported
        // as missed.
        if (scheduledScan.EnabledAt is null)
        {
            _logger.Info($"Schedule {scheduledScan.Id} is disabled");
            return false;
        }

        // This is a lifted comparison: if LastTimeScheduled is null, the result is false and
        // EnabledAt is used. For example, a schedule enabled at 08:00 that has never run is
        // checked from 08:00. One enabled at 08:00 that last fired at 09:00 is checked from 09:00.
        var sinceDate = scheduledScan.LastTimeScheduled > scheduledScan.EnabledAt
            ? scheduledScan.LastTimeScheduled.Value
            : scheduledScan.EnabledAt.Value;

        var isMissed = AnyTriggerFireTimesMissedSinceLastTime(scheduledScan, sinceDate);
        LogIsScheduleMissed(scheduledScan, isMissed);
        return isMissed;
    }

    private bool AnyTriggerFireTimesMissedSinceLastTime(ScanSchedule scheduledScan, DateTime sinceDate)
    {
        var cronSchedule = new CronSchedule(
            scheduledScan.Hour,
            scheduledScan.Minute,
            ScheduledScanModelMapper.ParseDaysOfWeek(scheduledScan.Days)
        );

        return _triggerFactory.AnyTriggerFireTimesMissedInInterval(
            cronSchedule, sinceDate, _timeProvider.Now()
        );
    }

    private static void LogIsScheduleMissed(ScanSchedule scheduledScan, bool isMissed)
    {
        if (isMissed)
            _logger.Info($"Scan did not start at expected time for schedule {scheduledScan.Id}");
        else
            _logger.Info($"Schedule {scheduledScan.Id} trigger time is in the future");
    }

    public void Dispose()
    {
    }
}

public class FindMissedScanSchedulesJobData : IJobData
{
    /// <summary>
    /// Always 1, whichever instance is created.
    /// </summary>
    public int Id => 1;
}
