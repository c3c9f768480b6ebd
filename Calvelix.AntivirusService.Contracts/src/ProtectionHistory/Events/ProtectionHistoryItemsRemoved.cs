/*
 * Event listing the ids of protection history items that were removed.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Events;

public record ProtectionHistoryItemsRemoved
{
    public required List<long> Ids { get; init; }
}
