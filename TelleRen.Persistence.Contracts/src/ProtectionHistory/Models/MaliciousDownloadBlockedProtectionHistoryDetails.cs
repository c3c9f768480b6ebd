namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record MaliciousDownloadBlockedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    /// <summary>
    /// Part of the JSON payload; a renamed property would not be read from older rows.
    /// </summary>
    public string Address { get; init; }
}
