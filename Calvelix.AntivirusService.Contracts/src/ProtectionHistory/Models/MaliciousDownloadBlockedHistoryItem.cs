namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record MaliciousDownloadBlockedHistoryItem : ProtectionHistoryItem
{
    /// <summary>
    /// Only the address is kept; unlike address blocks, no categories are recorded.
    /// </summary>
    public required string Address { get; init; }
}
