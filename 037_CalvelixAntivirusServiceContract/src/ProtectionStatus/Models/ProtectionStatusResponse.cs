namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

/// <summary>
/// Same fields as ProtectionStatusChanged; every one is required, so none can be omitted.
/// </summary>
public record ProtectionStatusResponse
{
    public required ProtectionState ProtectionState { get; init; }
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
}
