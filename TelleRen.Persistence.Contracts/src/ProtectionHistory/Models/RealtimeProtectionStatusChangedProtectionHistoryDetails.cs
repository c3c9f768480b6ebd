using TelleRen.Persistence.Contracts.RealtimeProtection;

namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record RealtimeProtectionStatusChangedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    /// <summary>
    /// Json.NET writes enums as numbers by default, so the member order of RealtimeProtectionStatus
    /// matters.
    /// </summary>
    public RealtimeProtectionStatus Status { get; init; }
}
