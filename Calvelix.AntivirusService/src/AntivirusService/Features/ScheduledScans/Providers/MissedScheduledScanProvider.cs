/*
 * Decides whether enabled scan schedules had a cron fire time fall, without the scan running,
 * between a start point and a cut-off. The public methods default the cut-off to the current UTC
 * time from the time provider. The list variant loads every schedule from the repository, keeps
 * those that pass the per-schedule check and maps them to external models. Each check skips
 * disabled schedules and schedules delayed past the cut-off. It then starts from the later of the
 * enable time and the last scheduled time, and asks the trigger factory whether any fire time
 * falls in that local-time interval.
 */
using NLog;
using Quartz;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Providers;

public class MissedScheduledScanProvider : IMissedScheduledScanProvider
{
    /// <summary>
    /// Static so that the static LogIsScheduleMissed can share it with instance code.
    /// </summary>
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly ITriggerFactory _triggerFactory;
    private readonly ITimeProvider _timeProvider;

    public MissedScheduledScanProvider(
        IScheduledScanRepository scheduledScanRepository,
        ITriggerFactory triggerFactory,
        ITimeProvider timeProvider)
    {
        _scheduledScanRepository = scheduledScanRepository;
        _triggerFactory = triggerFactory;
        _timeProvider = timeProvider;
    }

    public bool IsMissed(ScanSchedule scanSchedule)
    {
        return IsMissed(scanSchedule, _timeProvider.NowUtc());
    }

    /// <summary>
    /// Lets the caller choose the cut-off; the parameterless overload uses the current UTC time.
    /// </summary>
    public async Task<List<ScheduledScanModel>> GetMissedScheduledScans(DateTime untilDate)
    {
        return await GetMissed(untilDate);
    }

    public async Task<List<ScheduledScanModel>> GetMissedScheduledScans()
    {
        return await GetMissed(_timeProvider.NowUtc());
    }

    /// <summary>
    /// The repository query is not filtered, so every stored schedule is evaluated, and logged, one
    /// by one.
    /// </summary>
    private async Task<List<ScheduledScanModel>> GetMissed(DateTime untilDate)
    {
        var allScheduledScans = await _scheduledScanRepository.GetScheduledScans();

        var missedSchedules = allScheduledScans
            .Where(s => IsMissed(s, untilDate))
            .Select(s =>
            {
                return ScheduledScanModelMapper.ToExternal(s);
            })
            .ToList();

        return missedSchedules;
    }

    private bool IsMissed(ScanSchedule scheduledScan, DateTime untilDate)
    {
        // A null EnabledAt marks the schedule as disabled. The null check also keeps the later
        // EnabledAt.Value from throwing.
        if (scheduledScan.EnabledAt == null)
        {
            _logger.Info($"Schedule {scheduledScan.Id} is disabled");
            return false;
        }

        // A null DelayedUntil makes the lifted comparison false, so undelayed schedules continue.
        // A delay ending exactly at the cut-off also continues.
        if (scheduledScan.DelayedUntil > untilDate)
        {
            _logger.Info($"Schedule {scheduledScan.Id} is delayed");
            return false;
        }

        // Takes the later of the two times, so a re-enable counts from the moment it was enabled.
        // For example, enabled 08:00 with last run 06:00 gives 08:00, while enabled 06:00 with
        // last run 08:00 gives 08:00.
        var sinceDateUtc = scheduledScan.LastTimeScheduled == null || scheduledScan.EnabledAt > scheduledScan.LastTimeScheduled
            ? scheduledScan.EnabledAt.Value
            : scheduledScan.LastTimeScheduled.Value;
        
        // Both bounds are converted with ToLocalTime before the interval check, so since and until
        // share the same kind.
        var sinceDate = sinceDateUtc.ToLocalTime();
        
        var isMissed = AnyTriggerFireTimesMissedSinceLastTime(scheduledScan, sinceDate, untilDate.ToLocalTime());
        
        LogIsScheduleMissed(scheduledScan, isMissed);
        
        return isMissed;
    }

    /// <summary>
    /// Rebuilds the cron schedule from the stored hour, minute and parsed days, then asks the
    /// trigger factory whether any fire time lies between the two dates.
    /// </summary>
    private bool AnyTriggerFireTimesMissedSinceLastTime(ScanSchedule scheduledScan, DateTime sinceDate, DateTime untilDate)
    {
        var schedule = new CronSchedule(scheduledScan.Hour, scheduledScan.Minute, ScheduledScanModelMapper.ParseDaysOfWeek(scheduledScan.Days));

        return _triggerFactory.AnyTriggerFireTimesMissedInInterval(schedule, sinceDate, untilDate);
    }

    private static void LogIsScheduleMissed(ScanSchedule scheduledScan, bool isMissed)
    {
        if (isMissed)
        {
            _logger.Info($"Scan did not start at expected time for schedule {scheduledScan.Id}");
        }
        else
        {
            // This branch is also reached when a fire time exists but none fell inside the
            // interval.
            _logger.Info($"Schedule {scheduledScan.Id} trigger time is in the future");
        }
    }
}
