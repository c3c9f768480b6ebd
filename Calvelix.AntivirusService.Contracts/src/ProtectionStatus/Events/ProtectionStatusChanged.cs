using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;

/// <summary>
/// Records compare by value, so two events with identical state and flags are equal.
/// </summary>
public record ProtectionStatusChanged
{
    public required ProtectionState ProtectionState { get; init; }
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
    /// <summary>
    /// Unknown when the service didn't say (an older service, or a status built by the client).
    /// </summary>
    public RealtimeProtectionStatus RealtimeProtectionStatus { get; init; } = RealtimeProtectionStatus.Unknown;
    /// <summary>
    /// True when no scan has completed for too long (or ever).
    /// </summary>
    public bool IsScanNeeded { get; init; }
    /// <summary>
    /// Null when no completed scan is recorded.
    /// </summary>
    public DateTime? LastCompletedScanEndTime { get; init; }
}
