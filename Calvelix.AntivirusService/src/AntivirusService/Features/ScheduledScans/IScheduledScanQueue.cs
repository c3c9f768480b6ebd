using Calvelix.AntivirusService.Features.ScheduledScans.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans;

/// <summary>
/// Contract of ScheduledScanQueue, as its callers use it.
/// </summary>
public interface IScheduledScanQueue
{
    void Enqueue(ScheduledScanQueueItem newScheduledScan);
    ScheduledScanQueueItem Dequeue();
    ScheduledScanQueueItem? Peek();
    bool IsEmpty { get; }
}
