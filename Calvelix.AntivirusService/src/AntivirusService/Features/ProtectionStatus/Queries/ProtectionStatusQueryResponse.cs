using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Queries;

/// <summary>
/// Result of ProtectionStatusQuery. The hub and the notification manager copy it field by field, so
/// a new field must be added in both.
/// </summary>
public record ProtectionStatusQueryResponse
{
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required ProtectionState ProtectionState { get; init; }
    public required RealtimeProtectionStatus RealtimeProtectionStatus { get; init; }
    public required bool IsScanNeeded { get; init; }
    public DateTime? LastCompletedScanEndTime { get; init; }
}
