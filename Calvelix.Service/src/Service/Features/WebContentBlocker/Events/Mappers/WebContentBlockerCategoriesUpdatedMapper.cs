/*
 * Converts the internal categories-updated event into its contract form by passing Categories
 * straight through with no conversion, so both sides must use compatible category types. The
 * unqualified source name resolves to the service's Events namespace.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerCategoriesUpdatedMapper :
    Messaging.VpnEventMapper<WebContentBlockerCategoriesUpdated, ServiceContracts.WebContentBlockerCategoriesUpdated>
{
    protected override ServiceContracts.WebContentBlockerCategoriesUpdated MapInternal(WebContentBlockerCategoriesUpdated @event)
    {
        return new ServiceContracts.WebContentBlockerCategoriesUpdated
        {
            Categories = @event.Categories
        };
    }
}
