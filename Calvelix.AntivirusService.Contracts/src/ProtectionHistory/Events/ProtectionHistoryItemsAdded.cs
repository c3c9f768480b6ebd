/*
 * Event listing newly added protection history items; the list can hold any record derived from
 * the base history item.
 */
using System.Collections.Generic;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Events;

public record ProtectionHistoryItemsAdded
{
    public required List<ProtectionHistoryItem> Items { get; init; }
}
