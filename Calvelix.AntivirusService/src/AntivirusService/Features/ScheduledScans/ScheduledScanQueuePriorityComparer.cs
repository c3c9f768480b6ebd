/*
 * Orders queue items by scan type first and by missed status second, with -1 meaning the first
 * argument ranks higher. A SelectedFiles scan outranks any other type. When the types differ and
 * neither is SelectedFiles, the first argument is reported lower whichever way round the items are
 * passed. When the types match, a scan whose schedule was not missed outranks a missed one.
 */
using System.Collections.Generic;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ScheduledScans.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans;

public class ScheduledScanQueuePriorityComparer : IComparer<ScheduledScanQueueItem>
{
    private const int EqualPriority = 0;
    private const int HigherPriority = -1;
    private const int LowerPriority = 1;

    public int Compare(ScheduledScanQueueItem? scheduledScan, ScheduledScanQueueItem? compareAgainstScheduledScan)
    {
        // Either argument being null throws, which lets the private helpers use the null-forgiving
        // operator.
        if (scheduledScan is null || compareAgainstScheduledScan is null)
        {
            throw new ArgumentException("Cannot compare null objects");
        }

        return ComparePriority(scheduledScan, compareAgainstScheduledScan);
    }

    private static int ComparePriority(
        ScheduledScanQueueItem? scheduledScan,
        ScheduledScanQueueItem compareAgainstScheduledScan)
    {
        var scanTypePriority = CompareScanTypePriority(scheduledScan, compareAgainstScheduledScan);

        if (scanTypePriority != EqualPriority)
        {
            return scanTypePriority;
        }

        if (scheduledScan!.IsScheduleMissed == compareAgainstScheduledScan.IsScheduleMissed)
        {
            return EqualPriority;
        }

        // For example, with a missed first argument and a non-missed second, the result is 1
        // (lower).
        return scheduledScan.IsScheduleMissed ? LowerPriority : HigherPriority;
    }

    private static int CompareScanTypePriority(
        ScheduledScanQueueItem? scheduledScan,
        ScheduledScanQueueItem compareAgainstScheduledScan)
    {
        if (scheduledScan!.ScanType == compareAgainstScheduledScan.ScanType)
        {
            return EqualPriority;
        }

        return scheduledScan.ScanType != ScanType.SelectedFiles ? LowerPriority : HigherPriority;
    }
}
