using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

public class WebcamAccessApprovedMapper : EventMapper<WebcamAccessApproved, ContractEvents.WebcamAccessApproved>
{
    /// <summary>
    /// Only the app path crosses to the client; nothing else in the event is copied.
    /// </summary>
    protected override ContractEvents.WebcamAccessApproved MapInternal(WebcamAccessApproved @event) =>
        new() { AppPath = @event.AppPath };
}
