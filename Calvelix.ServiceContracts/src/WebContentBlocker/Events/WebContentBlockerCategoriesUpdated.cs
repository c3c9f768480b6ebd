using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerCategoriesUpdated
{
    public required List<WebContentBlockerCategory> Categories { get; init; }
}
