/*
 * Maps the internal blocker-removed event to the contract event; no data is copied, and a new
 * empty instance is created.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerRemovedMapper :
    Messaging.VpnEventMapper<WebContentBlockerRemoved, ServiceContracts.WebContentBlockerRemoved>
{
    protected override ServiceContracts.WebContentBlockerRemoved MapInternal(WebContentBlockerRemoved @event) => new();
}
