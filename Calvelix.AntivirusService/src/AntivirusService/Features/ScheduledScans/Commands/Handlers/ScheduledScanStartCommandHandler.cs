/*
 * Handles StartScheduledScanCommand by queueing each listed scan with the scheduled scan starter.
 * Scans are queued in list order, each enqueue awaited before the next, and then the starter is
 * asked to start its latest scheduled scan. A null list counts as empty, so the start request is
 * still made even when nothing was queued.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands.Handlers;

public class ScheduledScanStartCommandHandler: IRequestHandler<StartScheduledScanCommand>
{
    private readonly IScheduledScanStarter _scheduledScanStarter;

    public ScheduledScanStartCommandHandler(IScheduledScanStarter scheduledScanStarter)
    {
        _scheduledScanStarter = scheduledScanStarter;
    }

    public async Task Handle(StartScheduledScanCommand request, CancellationToken cancellationToken)
    {
        var scans = request.ScansDetails ?? new List<ScanDetails>();

        foreach (var scan in scans) { 
            await EnqueueScheduledScan(scan.Id, scan.ScanType, scan.IsMissed);
        }
        // Runs only after every enqueue has completed, so the starter sees all items from this
        // command.
        await StartLatestScheduledScan();
    }

    private async Task EnqueueScheduledScan(int scheduledScanId, ScanType type, bool isMissed)
    {
        // The queue item carries the schedule id, the scan type and whether the scan was missed.
        var item = new ScheduledScanQueueItem(scheduledScanId, type, isMissed);
        await _scheduledScanStarter.EnqueueScheduledScan(item);
    }

    private async Task StartLatestScheduledScan()
    {
        await _scheduledScanStarter.StartLatestScheduledScan();
    }
}
