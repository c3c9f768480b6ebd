namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

/// <summary>
/// A stored history item of a type that carries no details.
/// </summary>
public record ProtectionHistoryItem
{
    public long Id { get; init; }

    public ProtectionHistoryItemType Type { get; init; }

    public DateTime Time { get; init; }
}

/// <summary>
/// A stored history item with the details of its type.
/// </summary>
public record ProtectionHistoryItem<TDetails> : ProtectionHistoryItem
{
    public TDetails Details { get; init; }
}
