/*
 * Immutable record of one scheduled scan waiting to run: its id, its scan type and whether its
 * scheduled time was missed, all set once by the constructor.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Models;

public class ScheduledScanQueueItem
{
    public ScheduledScanQueueItem(int scheduledScanId, ScanType scanType, bool isScheduleMissed)
    {
        ScheduledScanId = scheduledScanId;
        ScanType = scanType;
        IsScheduleMissed = isScheduleMissed;
    }

    public int ScheduledScanId { get; }

    public ScanType ScanType { get; }

    public bool IsScheduleMissed { get; }
}
