/*
 * Maps the internal WebContentBlockerInitializedSuccessfully event to the contract event named
 * WebContentBlockerInitialized, so the names differ across the boundary. Nothing is read from the
 * source, and an empty contract instance is returned.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerInitializedMapper :
    Messaging.VpnEventMapper<WebContentBlockerInitializedSuccessfully, ServiceContracts.WebContentBlockerInitialized>
{
    protected override ServiceContracts.WebContentBlockerInitialized MapInternal(
        WebContentBlockerInitializedSuccessfully @event)
    {
        return new ServiceContracts.WebContentBlockerInitialized();
    }
}
