using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Models;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.Scanning.Starters;

/// <summary>
/// Instead of directly starting a new task, waits if previous is still running.
/// Running a task without awaiting, because we don't care when it ends (we don't want to stop scheduler from continuing waiting for next task).
/// Task might not finish if a system is turning off, but a new task should be started when system starts up again.
/// </summary>
public class ScheduledScanStarter : IScheduledScanStarter
{
    private readonly IScheduledScanQueue _scheduledScanQueue;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Wraps the starter so the queue check, the in-progress check and the start call run as one
    /// unit per scheduled trigger.
    /// </summary>
    private readonly Locked<IScanStarter> _scanStarter;

    public ScheduledScanStarter(
        IScheduledScanQueue scheduledScanQueue,
        IScanStarter scanStarter,
        IEventAggregator eventAggregator)
    {
        _scheduledScanQueue = scheduledScanQueue;
        _eventAggregator = eventAggregator;
        _scanStarter = new Locked<IScanStarter>(scanStarter);
    }

    public Task EnqueueScheduledScan(ScheduledScanQueueItem item)
    {
        // Only queues the item; nothing starts until StartLatestScheduledScan runs.
        _scheduledScanQueue.Enqueue(item);
        return Task.CompletedTask;
    }

    public async Task StartLatestScheduledScan()
    {
        await _scanStarter.Execute(async s =>
        {
            if (_scheduledScanQueue.IsEmpty)
            {
                return;
            }

            // A busy scanner leaves the item queued and only announces the delay, so it can start
            // on a later call.
            if (s.IsInitializationOrScanInProgress())
            {
                await PublishScheduledScanDelayedUntilCurrentFinishes();
                return;
            }

            // Dequeueing is deferred to the request callback, which ScanStarter calls only after
            // its own in-progress check passes.
            s.StartAsync(DequeueScheduledScanRequest).Forget();
        });
    }

    private Task<ScanRequest> DequeueScheduledScanRequest()
    {
        var scan = _scheduledScanQueue.Dequeue();
        return Task.FromResult(new ScanRequest(scan.ScanType, scan.ScheduledScanId, scan.IsScheduleMissed));
    }

    private async Task PublishScheduledScanDelayedUntilCurrentFinishes()
    {
        // Peek may find nothing if the queue was emptied meanwhile; then no event is sent.
        var scan = _scheduledScanQueue.Peek();
        if (scan == null)
        {
            return;
        }

        var pushEvent = new ScheduledScanDelayedUntilCurrentFinishes
        {
            ScanType = scan.ScanType,
            ScanId = scan.ScheduledScanId
        };

        await _eventAggregator.PublishAsync(pushEvent);
    }
}
