/*
 * Response record with the same five required, init-only members as the status-changed event: an
 * overall state and four protection on/off flags.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

public record ProtectionStatusResponseAvRedesign
{
    public required ProtectionStateAvRedesign ProtectionState { get; init; }
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
}
