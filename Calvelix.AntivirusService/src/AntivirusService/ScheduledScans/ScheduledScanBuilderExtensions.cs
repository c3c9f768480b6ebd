/*
 * Asks the trigger factory for a cron schedule's fire times between two moments, logs them, and
 * reports whether there was at least one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.ScheduledScans
{
    public static class ScheduledScanBuilderExtensions
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        public static bool AnyTriggerFireTimesMissedInInterval(
            this ITriggerFactory triggerFactory,
            CronSchedule schedule,
            DateTime fromTime,
            DateTime toTime)
        {
            var triggerFireTimesInInterval = triggerFactory.GetFireTimesInInterval(schedule, fromTime, toTime);
            LogTriggerFireTimes(fromTime, toTime, triggerFireTimesInInterval);

            // An interval with no fire times returns false, and the log line shows nothing after
            // "fire times:".
            return triggerFireTimesInInterval.Any();
        }

        private static void LogTriggerFireTimes(
            DateTime fromTime,
            DateTime toTime,
            IEnumerable<DateTimeOffset> triggerMissedTimes)
        {
            // Fire times are converted with LocalDateTime before logging and joined with commas.
            Logger.Info(
                $"{nameof(AnyTriggerFireTimesMissedInInterval)}: From {fromTime} to {toTime} fire times: " +
                $"{string.Join(@", ", triggerMissedTimes.Select(fireTime => fireTime.LocalDateTime))}");
        }
    }
}
