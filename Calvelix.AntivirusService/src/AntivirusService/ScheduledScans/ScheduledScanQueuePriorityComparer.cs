/*
 * Orders scheduled scan queue items so that a negative result means the first item should run
 * ahead of the second. Scan type decides first, with Quick ahead of other types. Only when the
 * types are equal does the missed-schedule flag break the tie, putting an on-time item ahead of a
 * missed one.
 */
using System;
using System.Collections.Generic;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.ScheduledScans.Models;

namespace Calvelix.AntivirusService.ScheduledScans
{
    public class ScheduledScanQueuePriorityComparer : IComparer<ScheduledScanQueueItem>
    {
        public int Compare(ScheduledScanQueueItem scheduledScan, ScheduledScanQueueItem compareAgainstScheduledScan)
        {
            // A null on either side throws ArgumentException rather than ArgumentNullException.
            _ = scheduledScan ?? throw new ArgumentException(@"Scheduled scan cannot be null");
            _ = compareAgainstScheduledScan ?? throw new ArgumentException(@"Scheduled scan cannot be null");

            // Delegates to the private static ComparePriority helper, which has a distinct name, so
            // it does not recurse.
            return ComparePriority(scheduledScan, compareAgainstScheduledScan);
        }

        private static int ComparePriority(ScheduledScanQueueItem x, ScheduledScanQueueItem y)
        {
            var scanTypeComparisonResult = CompareScanType(x, y);
            return scanTypeComparisonResult != 0
                ? scanTypeComparisonResult
                : CompareMissingSchedule(x, y);
        }

        private static int CompareMissingSchedule(ScheduledScanQueueItem x, ScheduledScanQueueItem y)
        {
            if (x.IsScheduleMissed == y.IsScheduleMissed)
            {
                return 0;
            }

            // Example: if x is missed and y is on time, the result is 1, so y ranks first.
            return x.IsScheduleMissed
                ? 1
                : -1;
        }

        private static int CompareScanType(ScheduledScanQueueItem x, ScheduledScanQueueItem y)
        {
            if (x.ScanType == y.ScanType)
            {
                return 0;
            }

            // When the types differ, a Quick x gives -1 and any other x type gives 1.
            return x.ScanType == ScanType.Quick
                ? -1
                : 1;
        }
    }
}
