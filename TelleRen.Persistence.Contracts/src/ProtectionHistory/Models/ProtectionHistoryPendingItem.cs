namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

/// <summary>
/// A history item waiting to be stored; it gets its Id when saved.
/// </summary>
public record ProtectionHistoryPendingItem
{
    public ProtectionHistoryItemType Type { get; init; }

    /// <summary>
    /// Null for types that carry no details.
    /// </summary>
    public ProtectionHistoryItemDetails Details { get; init; }

    public DateTime Time { get; init; }
}
