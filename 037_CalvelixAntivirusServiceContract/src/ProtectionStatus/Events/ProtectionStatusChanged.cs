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
}
