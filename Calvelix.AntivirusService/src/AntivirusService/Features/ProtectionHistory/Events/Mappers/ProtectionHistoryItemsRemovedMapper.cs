/*
 * Converts the internal items-removed event into its contract counterpart by carrying the removed
 * item ids across unchanged.
 */
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Events.Mappers;

/// <summary>
/// The unqualified name is the source event, and the Contracts-qualified name is the outgoing type.
/// </summary>
public class ProtectionHistoryItemsRemovedMapper : EventMapper<ProtectionHistoryItemsRemoved, Contracts.ProtectionHistory.Events.ProtectionHistoryItemsRemoved>
{
    protected override Contracts.ProtectionHistory.Events.ProtectionHistoryItemsRemoved MapInternal(ProtectionHistoryItemsRemoved @event)
    {
        return new Contracts.ProtectionHistory.Events.ProtectionHistoryItemsRemoved
        {
            Ids = @event.Ids,
        };
    }
}
