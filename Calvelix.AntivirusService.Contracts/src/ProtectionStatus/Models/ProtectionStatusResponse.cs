using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

/// <summary>
/// Same fields as ProtectionStatusChanged; the state and the four flags are required, so none of them can be omitted.
/// </summary>
public record ProtectionStatusResponse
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
