/*
 * Snapshot returned by GetProtectionStatus, holding the same five fields as
 * ProtectionStatusChanged: overall state, realtime protection status and on flag, a scan-needed
 * flag, and the end time of the last completed scan.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using System;

namespace Calvelix.AntivirusService.Contracts.Models.ProtectionStatus
{
    public class ProtectionStatusResponse
    {
        public ProtectionState ProtectionState { get; set; }
        public RealtimeProtectionStatus RealtimeProtectionStatus { get; set; }
        public bool IsRealtimeProtectionOn { get; set; }
        public bool IsScanNeeded { get; set; }
        public DateTime? LastCompletedScanEndTime { get; set; }
    }
}
