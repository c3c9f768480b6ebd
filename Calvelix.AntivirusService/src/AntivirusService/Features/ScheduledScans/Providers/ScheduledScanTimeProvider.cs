/*
 * Computes when a stored schedule will next fire. It builds the same cron schedule used for
 * missed-scan checks and turns it into a trigger through the factory. It then asks that trigger
 * for its first fire time after the current UTC time. The schedule's enabled and delay fields are
 * not consulted.
 */
using Quartz;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Providers;

public class ScheduledScanTimeProvider : IScheduledScanTimeProvider
{
    private readonly ITriggerFactory _triggerFactory;
    private readonly ITimeProvider _timeProvider;

    public ScheduledScanTimeProvider(ITriggerFactory triggerFactory, ITimeProvider timeProvider)
    {
        _triggerFactory = triggerFactory;
        _timeProvider = timeProvider;
    }

    public DateTimeOffset? GetNextScheduleTime(ScanSchedule scanSchedule)
    {
        var schedule = new CronSchedule(scanSchedule.Hour, scanSchedule.Minute,
            ScheduledScanModelMapper.ParseDaysOfWeek(scanSchedule.Days));

        var trigger = _triggerFactory.CreateScheduledTrigger(schedule);

        // A null from the trigger, meaning no later fire time, is returned unchanged.
        return trigger
            .GetFireTimeAfter(_timeProvider.NowUtc());
    }
}
