namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record WebcamProtectionStatusChangedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    /// <summary>
    /// False also comes back when the key is missing from the stored JSON.
    /// </summary>
    public bool IsOn { get; init; }
}
