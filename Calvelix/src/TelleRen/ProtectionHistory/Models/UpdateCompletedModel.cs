/*
 * Details record carrying an update failure reason, which is required at creation and cannot
 * change afterward.
 */
#nullable enable
using Calvelix.AntivirusService.Contracts.Update.Models;

namespace TelleRen.ProtectionHistory.Models;

public record UpdateCompletedModel : ProtectionHistoryItemDetailsModel
{
    public required UpdateFailureReason FailureReason { get; init; }
}
