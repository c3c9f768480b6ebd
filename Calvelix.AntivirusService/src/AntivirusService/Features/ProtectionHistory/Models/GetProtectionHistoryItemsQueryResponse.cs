/*
 * Query result holding a list of items of the service contracts' item model, not the
 * persistence-layer one.
 */
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Models;
public record GetProtectionHistoryItemsQueryResponse
{
    public required List<ProtectionHistoryItem> Items { get; init; }
}
