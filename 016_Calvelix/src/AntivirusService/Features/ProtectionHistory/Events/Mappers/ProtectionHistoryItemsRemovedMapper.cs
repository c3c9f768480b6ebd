using Calvelix.AntivirusService.Contracts.ProtectionHistory.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Events.Mappers;

/// <summary>
/// Forwards the storage removal event to the client contract event.
/// </summary>
public class ProtectionHistoryItemsRemovedMapper : EventMapper<TelleRen.Persistence.Contracts.ProtectionHistory.Events.ProtectionHistoryItemsRemoved, ProtectionHistoryItemsRemoved>
{
    protected override ProtectionHistoryItemsRemoved MapInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Events.ProtectionHistoryItemsRemoved @event)
    {
        // Only ids are sent, and the list is passed through as is, so the client must drop its
        // matching items by id.
        return new ProtectionHistoryItemsRemoved
        {
            Ids = @event.Ids,
        };
    }
}
