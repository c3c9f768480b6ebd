/*
 * Event record giving a snapshot of protection: one overall state plus on/off flags for realtime,
 * web, scheduled full and quick scans.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;

public record ProtectionStatusChangedAvRedesign
{
    /// <summary>
    /// Every member is required and init-only, so each instance must set all five values at
    /// creation and cannot change them afterwards.
    /// </summary>
    public required ProtectionStateAvRedesign ProtectionState { get; init; }
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
}
