/*
 * A queue of scheduled scan items, with IsEmpty for callers to check before dequeuing.
 */
using Calvelix.AntivirusService.ScheduledScans.Models;

namespace Calvelix.AntivirusService.ScheduledScans
{
    public interface IScheduledScanQueue
    {
        bool IsEmpty { get; }

        void Enqueue(ScheduledScanQueueItem newScheduledScan);

        ScheduledScanQueueItem Dequeue();
    }
}
