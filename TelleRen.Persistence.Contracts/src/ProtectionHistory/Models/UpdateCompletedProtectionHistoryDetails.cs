using TelleRen.Persistence.Contracts.Update;

namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record UpdateCompletedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    /// <summary>
    /// A missing key in the stored JSON reads back as the enum's default value.
    /// </summary>
    public UpdateFailureReason FailureReason { get; init; }
}
