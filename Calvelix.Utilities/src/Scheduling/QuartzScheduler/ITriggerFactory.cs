/*
 * Builds Quartz triggers that fire immediately, after a delay, at a set time or on a cron
 * schedule, and lists the times a cron schedule fires within a range.
 */
using System;
using System.Collections.Generic;

using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler;

public interface ITriggerFactory
{
    public ITrigger CreateImmediateTrigger();
    public ITrigger CreateDelayedTrigger(TimeSpan delay);
    public ICronTrigger CreateScheduledTrigger(CronSchedule schedule);
    public IReadOnlyList<DateTimeOffset> GetFireTimesInInterval(CronSchedule schedule, DateTime fromTime, DateTime toTime);
    public ITrigger CreateTriggerAt(DateTimeOffset triggerTime);
}
