/*
 * Messaging events for protection history: two payload-free interval signals, plus notices
 * carrying added items (persistence-layer models) or the ids of removed items.
 */
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Events;

public record ProtectionHistoryCleanupIntervalPassed : IEvent;

public record ProtectionHistoryItemCountAnalyticsCheckIntervalPassed : IEvent;

public record ProtectionHistoryItemsAdded : IEvent
{
    public required List<ProtectionHistoryItem> Items { get; init; }
}

public record ProtectionHistoryItemsRemoved : IEvent
{
    public required List<long> Ids { get; init; }
}
