/*
 * Builds Quartz triggers: a one-shot trigger that starts after a delay, and a cron trigger that
 * fires at a CronSchedule's hour and minute on its days. It also lists that cron trigger's fire
 * times inside a window.
 */
using System;
using System.Collections.Generic;
using Quartz;
using Quartz.Spi;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class TriggerFactory : ITriggerFactory
    {
        public ITrigger CreateDelayedTrigger(TimeSpan delay)
        {
            return TriggerBuilder.Create()
                .StartAt(DateTimeOffset.UtcNow.Add(delay))
                .Build();
        }

        public ICronTrigger CreateScheduledTrigger(CronSchedule schedule)
        {
            // Misfire handling DoNothing means fire times missed while the scheduler was not
            // running are skipped, not run late.
            return (ICronTrigger)TriggerBuilder.Create()
                .WithSchedule(CronScheduleBuilder.AtHourAndMinuteOnGivenDaysOfWeek(
                        schedule.Hour, schedule.Minute, schedule.Days
                    )
                    .WithMisfireHandlingInstructionDoNothing()
                )
                .Build();
        }

        public IReadOnlyList<DateTimeOffset> GetFireTimesInInterval(CronSchedule schedule, DateTime fromTime, DateTime toTime)
        {
            // The bounds move inward by 1 ms. For example, 08:00:00 to 09:00:00 becomes
            // 08:00:00.001 to 08:59:59.999, so fire times at exactly 08:00 or 09:00 fall outside.
            return TriggerUtils.ComputeFireTimesBetween(
                (IOperableTrigger)CreateScheduledTrigger(schedule),
                null,
                fromTime.AddMilliseconds(1),
                toTime.AddMilliseconds(-1)
            );
        }
    }
}
