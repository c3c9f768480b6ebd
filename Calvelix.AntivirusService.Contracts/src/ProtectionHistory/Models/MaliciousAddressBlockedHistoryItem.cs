using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

/// <summary>
/// Serves both malicious and suspicious address blocks.
/// </summary>
public record MaliciousAddressBlockedHistoryItem : ProtectionHistoryItem
{
    public required string Address { get; init; }
    public required WebContentCategory[] CategoryTypes { get; init; }
}
