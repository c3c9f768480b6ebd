using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

public class WebcamAccessRequestCancelledMapper : EventMapper<WebcamAccessRequestCancelled, ContractEvents.WebcamAccessRequestCancelled>
{
    /// <summary>
    /// The contract event carries no data; the cancellation itself is the whole message.
    /// </summary>
    protected override ContractEvents.WebcamAccessRequestCancelled MapInternal(WebcamAccessRequestCancelled @event) => new();
}
