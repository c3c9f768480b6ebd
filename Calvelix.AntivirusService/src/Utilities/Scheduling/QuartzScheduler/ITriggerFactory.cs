/*
 * Creates Quartz triggers, one firing after a delay and one from a CronSchedule. Also lists the
 * cron fire times between two DateTimes.
 */
using System;
using System.Collections.Generic;
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public interface ITriggerFactory
    {
        ITrigger CreateDelayedTrigger(TimeSpan delay);

        ICronTrigger CreateScheduledTrigger(CronSchedule schedule);

        IReadOnlyList<DateTimeOffset> GetFireTimesInInterval(CronSchedule schedule, DateTime fromTime, DateTime toTime);
    }
}
