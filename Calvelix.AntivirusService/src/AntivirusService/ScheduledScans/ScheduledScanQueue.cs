/*
 * Holds at most one pending scheduled scan behind a single lock. Enqueue fills an empty slot, and
 * fills an occupied one only when ScheduledScanQueuePriorityComparer ranks the newcomer ahead.
 * Dequeue returns the held item and clears the slot. Enqueue, Dequeue and IsEmpty all take the
 * lock, so none of them sees the slot mid-update.
 */
using System;
using Calvelix.AntivirusService.ScheduledScans.Models;

namespace Calvelix.AntivirusService.ScheduledScans
{
    public class ScheduledScanQueue : IScheduledScanQueue
    {
        private readonly ScheduledScanQueuePriorityComparer _scheduledScanPriorityComparer;
        private readonly object _lockObject = new object();

        private ScheduledScanQueueItem _queue;

        public ScheduledScanQueue()
        {
            _scheduledScanPriorityComparer = new ScheduledScanQueuePriorityComparer();
        }

        public void Enqueue(ScheduledScanQueueItem newScheduledScan)
        {
            lock (_lockObject)
            {
                if (_queue == null)
                {
                    _queue = newScheduledScan;
                    return;
                }

                // Ties keep the existing item. Example: if a Full scan is held and a Quick scan
                // arrives, the comparer returns -1 and the Quick scan replaces it. A second Quick
                // scan with the same missed flag is dropped.
                if (IsNewScheduledScanHasMoreHigherPriority(newScheduledScan, _queue))
                {
                    _queue = newScheduledScan;
                }
            }
        }

        public ScheduledScanQueueItem Dequeue()
        {
            lock (_lockObject)
            {
                if (_queue == null)
                {
                    // An empty slot makes Dequeue throw, so IsEmpty has to be checked before
                    // calling it.
                    throw new InvalidOperationException(@"Scheduled scan queue is empty.");
                }

                var currentQueueItem = _queue;
                _queue = null;
                return currentQueueItem;
            }
        }

        public bool IsEmpty
        {
            get
            {
                lock (_lockObject)
                {
                    return _queue == null;
                }
            }
        }

        private bool IsNewScheduledScanHasMoreHigherPriority(
            ScheduledScanQueueItem newScheduledScan,
            ScheduledScanQueueItem existingScheduledScan)
        {
            // Only -1 counts as ranking ahead; this comparer returns only -1, 0 or 1.
            return _scheduledScanPriorityComparer.Compare(newScheduledScan, existingScheduledScan) == -1;
        }
    }
}
