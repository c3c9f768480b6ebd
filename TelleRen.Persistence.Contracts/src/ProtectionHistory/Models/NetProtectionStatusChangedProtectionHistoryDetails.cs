using TelleRen.Persistence.Contracts.NetProtection;

namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record NetProtectionStatusChangedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    /// <summary>
    /// Json.NET writes enums as numbers by default, so reordering NetProtectionStatus changes
    /// stored meanings.
    /// </summary>
    public NetProtectionStatus Status { get; init; }
}
