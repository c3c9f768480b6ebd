/*
 * Event record that carries a required list of categories, where init fixes the list reference but
 * not the list's contents.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerCategoriesUpdated : IEvent
{
    public required List<WebContentBlockerCategory> Categories { get; init; }
}
