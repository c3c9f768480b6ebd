/*
 * History entry recording whether webcam protection is on or off.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record WebcamProtectionStatusChangedHistoryItem : ProtectionHistoryItem
{
    public required bool IsOn { get; init; } = default!;
}
