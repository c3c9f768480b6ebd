/*
 * Event with the same five fields as ProtectionStatusResponse: overall protection state, realtime
 * protection status, a separate realtime-on flag, whether a scan is needed, and the end time of
 * the last completed scan.
 */
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.ProtectionStatus;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using System;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ProtectionStatusChanged
    {
        public ProtectionState ProtectionState { get; set; }
        public RealtimeProtectionStatus RealtimeProtectionStatus { get; set; }
        public bool IsRealtimeProtectionOn { get; set; }
        public bool IsScanNeeded { get; set; }
        public DateTime? LastCompletedScanEndTime { get; set; }
    }
}
