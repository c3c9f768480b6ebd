namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record GetProtectionHistoryItemsResponse
{
    /// <summary>
    /// Typed as the base record, so each item is written with its discriminator.
    /// </summary>
    public required List<ProtectionHistoryItem> Items { get; init; }
}
