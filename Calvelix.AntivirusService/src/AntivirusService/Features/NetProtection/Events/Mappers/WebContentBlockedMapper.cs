/*
 * Converts an internal WebContentBlocked event into the contract message by copying Url,
 * Categories, process path and process id one to one; Categories is assigned as is, not
 * transformed.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class WebContentBlockedMapper : Messaging.EventMapper<WebContentBlocked, Contracts.NetProtection.Events.WebContentBlocked>
{
    protected override Contracts.NetProtection.Events.WebContentBlocked MapInternal(WebContentBlocked @event) =>
        new()
        {
            Url = @event.Url,
            Categories = @event.Categories,
            ProcessPath = @event.ProcessPath,
            ProcessId = @event.ProcessId
        };
}
