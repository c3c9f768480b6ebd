using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record NetProtectionStatusChangedHistoryItem : ProtectionHistoryItem
{
    /// <summary>
    /// Uses the net protection status type, not the realtime one.
    /// </summary>
    public required NetProtectionStatus Status { get; init; }
}
