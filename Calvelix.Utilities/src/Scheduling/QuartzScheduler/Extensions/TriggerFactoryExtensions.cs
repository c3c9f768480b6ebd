/*
 * Checks whether a cron schedule would have fired strictly between two times. The computed fire
 * times are logged in local time either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions
{
    public static class TriggerFactoryExtensions
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// True when at least one fire time lies inside the interval; the trigger factory leaves
        /// out fire times exactly at either bound.
        /// </summary>
        public static bool AnyTriggerFireTimesMissedInInterval(this ITriggerFactory triggerFactory, CronSchedule schedule, DateTime fromTime, DateTime toTime)
        {
            var fireTimes = triggerFactory.GetFireTimesInInterval(schedule, fromTime, toTime);
            LogFireTimes(fromTime, toTime, fireTimes);
            return fireTimes.Any();
        }

        private static void LogFireTimes(DateTime fromTime, DateTime toTime, IEnumerable<DateTimeOffset> fireTimes)
        {
            _logger.Info($"Fire times in interval ({fromTime} ; {toTime}) are {string.Join(",", fireTimes.Select(t => t.LocalDateTime))}");
        }
    }
}
