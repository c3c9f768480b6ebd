using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record RealtimeProtectionStatusChangedHistoryItem : ProtectionHistoryItem
{
    /// <summary>
    /// Can hold Unknown, because the realtime status type includes it.
    /// </summary>
    public required RealtimeProtectionStatus Status { get; init; }
}
