using TelleRen.Persistence.Contracts.NetProtection;

namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record MaliciousAddressBlockedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    public string Address { get; init; }

    /// <summary>
    /// An array, so record equality compares it by reference, not by content.
    /// </summary>
    public WebContentCategory[] CategoryTypes { get; init; }
}
