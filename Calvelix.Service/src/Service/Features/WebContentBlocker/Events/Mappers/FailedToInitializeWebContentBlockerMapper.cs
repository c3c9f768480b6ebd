/*
 * Maps the internal failed-to-initialize event to its contract event, which gets no data, so a new
 * empty instance is returned. The bare source type name resolves to the service's own Events
 * namespace.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class FailedToInitializeWebContentBlockerMapper : Messaging.VpnEventMapper<FailedToInitializeWebContentBlocker, ServiceContracts.FailedToInitializeWebContentBlocker>
{
    protected override ServiceContracts.FailedToInitializeWebContentBlocker MapInternal(FailedToInitializeWebContentBlocker @event) => new();
}
