/*
 * Converts the service's internal items-added event into the contract event of the same name. Each
 * item goes through ProtectionHistoryItemFactory.Create, and the results are collected into the
 * outgoing list.
 */
using System.Linq;

using Calvelix.AntivirusService.Contracts.ProtectionHistory.Events;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Shared;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Events.Mappers;

/// <summary>
/// The unqualified type name is the source event, and the Contracts-qualified name is the target
/// that the mapper produces.
/// </summary>
public class ProtectionHistoryItemAddedMapper : EventMapper<ProtectionHistoryItemsAdded, Contracts.ProtectionHistory.Events.ProtectionHistoryItemsAdded>
{
    protected override Contracts.ProtectionHistory.Events.ProtectionHistoryItemsAdded MapInternal(ProtectionHistoryItemsAdded @event)
    {
        return new Contracts.ProtectionHistory.Events.ProtectionHistoryItemsAdded
        {
            Items = @event.Items.Select(ProtectionHistoryItemFactory.Create).ToList(),
        };
    }
}
