/*
 * Runs when a delayed scheduled scan's notification time arrives: it reads the scan id from the
 * job data, loads that scan from the repository and publishes a ScheduledScanStartingSoon event
 * marked as not missed. If cancellation is already requested or the job data cannot be read, it
 * returns without loading or publishing anything.
 */
using Quartz;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs;

public class NotifyDelayedScheduledScanStartingSoonJob : IJob<NotifyDelayedScheduledScanStartingSoonJobData>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IScheduledScanRepository _scheduledScanRepository;

    public NotifyDelayedScheduledScanStartingSoonJob(
        IEventAggregator eventAggregator,
        IScheduledScanRepository scheduledScanRepository)
    {
        _eventAggregator = eventAggregator;
        _scheduledScanRepository = scheduledScanRepository;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        // Checked once before any work; a cancellation that arrives after this point does not stop
        // the lookup or the publish.
        if (context.CancellationToken.IsCancellationRequested)
        {
            return;
        }

        // The job data carries only the scan id that the notification schedule manager set when it
        // added this job.
        if (!context.TryGetJobData(out NotifyDelayedScheduledScanStartingSoonJobData? data))
        {
            return;
        }

        var scheduledScan = await _scheduledScanRepository.GetScheduledScan(data.Id);

        // IsMissed is fixed to false here because this job handles only delayed scans.
        var scheduledScanStartedSoon = new ScheduledScanStartingSoon
        {
            Id = scheduledScan.Id,
            Type = scheduledScan.Type.ToExternal(),
            IsMissed = false
        };

        await _eventAggregator.PublishAsync(scheduledScanStartedSoon);
    }

    public void Dispose()
    {
    }
}
