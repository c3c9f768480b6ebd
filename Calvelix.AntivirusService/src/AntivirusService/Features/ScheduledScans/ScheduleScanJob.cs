/*
 * Quartz job that, when fired, reads its ScheduleScanJobData and publishes a ScanScheduled event
 * carrying the schedule id and scan type. ScheduleScanJobData is the immutable payload that holds
 * those two values.
 */
using System.Threading.Tasks;
using Quartz;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Features.ScheduledScans;

public sealed class ScheduleScanJob : IJob<ScheduleScanJobData>
{
    private readonly IEventAggregator _eventAggregator;

    public ScheduleScanJob(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        if (context.CancellationToken.IsCancellationRequested) return;

        // Without attached job data there is no schedule to report, so the job returns without
        // publishing anything.
        if (!context.TryGetJobData(out ScheduleScanJobData data)) return;

        await _eventAggregator.PublishAsync(new ScanScheduled(data.Id, data.ScheduledScanType));
    }

    public void Dispose()
    {
    }
}

public class ScheduleScanJobData : IJobData
{
    public ScheduleScanJobData(int id, ScanType scheduledScanType)
    {
        Id = id;
        ScheduledScanType = scheduledScanType;
    }

    public int Id { get; }
    public ScanType ScheduledScanType { get; }
}
