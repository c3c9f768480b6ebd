/*
 * A scheduled job that publishes a DayChanged event through the event aggregator each time the
 * scheduler runs it. A paired data type gives the job a fixed Id.
 */
using System;
using System.Threading.Tasks;
using Quartz;
using Calvelix.AntivirusService.Common.Time.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using IScheduler = Calvelix.Utilities.Scheduling.QuartzScheduler.IScheduler;

namespace Calvelix.AntivirusService.Common.Time;

public class NotifyDayChangedJob : IJob<NotifyDayChangedJobData>
{
    private readonly IEventAggregator _eventAggregator;

    public NotifyDayChangedJob(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        await _eventAggregator.PublishAsync(new DayChanged());
    }

    /// <summary>
    /// Holds nothing to release.
    /// </summary>
    public void Dispose()
    {
    }
}

public class NotifyDayChangedJobData : IJobData
{
    /// <summary>
    /// Every NotifyDayChangedJobData instance has the same Id, 1.
    /// </summary>
    public int Id { get; } = 1;
}
