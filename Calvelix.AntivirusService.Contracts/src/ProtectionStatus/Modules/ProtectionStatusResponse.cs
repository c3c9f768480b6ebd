/*
 * Combines the overall protection state, real-time protection details and scan information into
 * one mutable response object.
 */
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Modules;

public class ProtectionStatusResponse
{
    public ProtectionState ProtectionState { get; set; }

    public RealtimeProtectionStatus RealtimeProtectionStatus { get; set; }

    public bool IsRealtimeProtectionOn { get; set; }

    public bool IsScanNeeded { get; set; }

    /// <summary>
    /// Nullable, so callers must handle a missing last completed scan time.
    /// </summary>
    public DateTime? LastCompletedScanEndTime { get; set; }
}
