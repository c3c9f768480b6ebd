/*
 * History entry for a completed update whose only added field is its failure reason.
 */
using Calvelix.AntivirusService.Contracts.Update.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record UpdateCompletedHistoryItem : ProtectionHistoryItem
{
    public required UpdateFailureReason FailureReason { get; init; } = default!;
}
