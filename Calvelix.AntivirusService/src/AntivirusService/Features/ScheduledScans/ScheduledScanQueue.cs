/*
 * Holds at most one pending scheduled scan, guarded by a lock. Enqueue keeps the current item
 * unless the new one ranks strictly higher by ScheduledScanQueuePriorityComparer. Dequeue hands
 * the item out and empties the slot.
 */
using Calvelix.AntivirusService.Features.ScheduledScans.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans;

public class ScheduledScanQueue : IScheduledScanQueue
{
    private readonly object _lock = new();

    private readonly ScheduledScanQueuePriorityComparer _priorityComparer;

    /// <summary>
    /// The single slot; null means the queue is empty.
    /// </summary>
    private ScheduledScanQueueItem? _scheduledScan;

    public ScheduledScanQueue()
    {
        _priorityComparer = new ScheduledScanQueuePriorityComparer();
    }

    public void Enqueue(ScheduledScanQueueItem newScheduledScan)
    {
        lock (_lock)
        {
            // On equal priority the existing item stays. For example, if a missed SelectedFiles
            // scan is held and a non-missed SelectedFiles scan arrives, the comparer returns -1
            // and the new scan replaces it.
            if (_scheduledScan is null)
            {
                _scheduledScan = newScheduledScan;
            }
            else if (IsHigherPriority(newScheduledScan, compareAgainstScheduledScan: _scheduledScan))
            {
                _scheduledScan = newScheduledScan;
            }
        }
    }

    public ScheduledScanQueueItem Dequeue()
    {
        lock (_lock)
        {
            if (_scheduledScan == null)
            {
                // Callers should check IsEmpty or Peek first.
                throw new InvalidOperationException("Cannot dequeue item when queue is empty");
            }

            var scheduledScan = _scheduledScan;
            _scheduledScan = null;
            return scheduledScan;
        }
    }

    public ScheduledScanQueueItem? Peek()
    {
        lock (_lock)
        {
            return _scheduledScan;
        }
    }

    public bool IsEmpty
    {
        get
        {
            lock (_lock)
            {
                return _scheduledScan == null;
            }
        }
    }

    private bool IsHigherPriority(
        ScheduledScanQueueItem scheduledScan,
        ScheduledScanQueueItem compareAgainstScheduledScan)
    {
        // -1 is the comparer's "ranks higher" result, so both equal and lower priority leave the
        // slot unchanged.
        return _priorityComparer.Compare(scheduledScan, compareAgainstScheduledScan) == -1;
    }
}
