/*
 * Maps the DNS error event that the DNS error decorator publishes into the contract event. No data
 * is carried, so a new empty contract instance is returned each time the mapper runs.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerDnsErrorOccuredMapper : Messaging.VpnEventMapper<WebContentBlockerDnsErrorOccured, ServiceContracts.WebContentBlockerDnsErrorOccured>
{
    protected override ServiceContracts.WebContentBlockerDnsErrorOccured MapInternal(WebContentBlockerDnsErrorOccured @event)
    {
        return new ServiceContracts.WebContentBlockerDnsErrorOccured();
    }
}
