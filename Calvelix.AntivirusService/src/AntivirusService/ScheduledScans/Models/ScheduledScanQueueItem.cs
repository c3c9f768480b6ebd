/*
 * Holds one queued scheduled-scan run: its schedule id, its scan type and whether the run is for a
 * missed schedule. The constructor sets all three values, and they are exposed read-only.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.ScheduledScans.Models
{
    public class ScheduledScanQueueItem
    {
        private readonly int _scheduledScanId;
        private readonly ScanType _scanType;

        private readonly bool _isScheduleMissed;

        public ScheduledScanQueueItem(int scheduledScanId,
            ScanType scanType,
            bool isScheduleMissed)
        {
            _scheduledScanId = scheduledScanId;
            _scanType = scanType;
            _isScheduleMissed = isScheduleMissed;
        }

        public int ScheduledScanId => _scheduledScanId;
        public ScanType ScanType => _scanType;
        public bool IsScheduleMissed => _isScheduleMissed;
    }
}
