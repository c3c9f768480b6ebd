/*
 * IEvent record that carries protection flags, realtime protection status and scan state as one
 * message set at creation. Every property except the last completed scan end time is required when
 * the record is created, and that one stays null when it is left unset.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events;

public record ProtectionStatusChanged : IEvent
{
    public required ProtectionState ProtectionState { get; init; }

    public required bool IsRealtimeProtectionOn { get; init; }

    public required bool IsWebProtectionOn { get; init; }

    public required bool IsScheduledFullScanOn { get; init; }

    public required bool IsScheduledQuickScanOn { get; init; }

    public required RealtimeProtectionStatus RealtimeProtectionStatus { get; init; }

    public required bool IsScanNeeded { get; init; }

    public DateTime? LastCompletedScanEndTime { get; init; }
}
