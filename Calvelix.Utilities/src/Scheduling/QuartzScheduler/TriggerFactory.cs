/*
 * Builds the Quartz triggers the scheduler uses: one-shot triggers that fire now, after a delay or
 * at a set time, and weekday cron triggers from a CronSchedule. It can also list a cron schedule's
 * fire times within a time window.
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
            // The delay counts from the current UTC time when the trigger is built, not when it is
            // scheduled.
            return TriggerBuilder.Create()
                .StartAt(DateTimeOffset.UtcNow.Add(delay))
                .Build();
        }

        public ITrigger CreateImmediateTrigger()
        {
            return TriggerBuilder.Create()
                .StartNow()
                .Build();
        }

        /// <summary>
        /// Fires at Hour:Minute on each listed weekday; a missed fire is dropped and the trigger
        /// waits for its next regular time.
        /// </summary>
        public ICronTrigger CreateScheduledTrigger(CronSchedule schedule)
        {
            return (ICronTrigger) TriggerBuilder.Create()
                .WithSchedule(
                    CronScheduleBuilder.AtHourAndMinuteOnGivenDaysOfWeek(schedule.Hour, schedule.Minute, schedule.Days)
                        .WithMisfireHandlingInstructionDoNothing())
                .Build();
        }

        public IReadOnlyList<DateTimeOffset> GetFireTimesInInterval(CronSchedule schedule, DateTime fromTime,
            DateTime toTime)
        {
            // Moving each bound inward by 1 ms leaves out fire times exactly at fromTime or
            // toTime: with a 02:00 schedule, the window 02:00–03:00 yields nothing. No calendar is
            // applied.
            var cronTrigger = CreateScheduledTrigger(schedule);
            return TriggerUtils.ComputeFireTimesBetween((IOperableTrigger) cronTrigger, null, fromTime.AddMilliseconds(1),
                toTime.AddMilliseconds(-1));
        }

        public ITrigger CreateTriggerAt(DateTimeOffset triggerTime)
        {
            return TriggerBuilder.Create()
                .StartAt(triggerTime)
                .Build();
        }
    }
}
