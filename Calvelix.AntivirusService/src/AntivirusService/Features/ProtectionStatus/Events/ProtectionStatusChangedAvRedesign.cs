/*
 * Defines the internal event raised when protection status changes, carrying the overall
 * protection state and four on/off flags; every member is required, so each must be set when the
 * event is created.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events;

public record ProtectionStatusChangedAvRedesign : IEvent
{
    public required ProtectionStateAvRedesign ProtectionState { get; init; }
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
}
