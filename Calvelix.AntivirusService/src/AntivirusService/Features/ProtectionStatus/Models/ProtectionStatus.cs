using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Models;

/// <summary>
/// Built by ProtectionStatusUpdater. ProtectionState may be a turning-on state rather than a
/// counted one.
/// </summary>
public record ProtectionStatus
{
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required ProtectionState ProtectionState { get; init; }
}
