/*
 * Maps a web-exclusion-added event to its Contracts form field by field: identifier, URL, domain,
 * type and the flag saying whether adding it should raise a notification.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events.Mappers
{
    public class WebExclusionAddedMapper : EventMapper<WebExclusionAdded, Contracts.Exclusions.Events.WebExclusionAdded>
    {
        protected override Contracts.Exclusions.Events.WebExclusionAdded MapInternal(WebExclusionAdded @event)
        {
            // Unlike the removal mapper, this one also carries ShouldNotifyWhenAdded across.
            return new Contracts.Exclusions.Events.WebExclusionAdded
            {
                Id = @event.Id,
                Url = @event.Url,
                Domain = @event.Domain,
                Type = @event.Type,
                ShouldNotifyWhenAdded = @event.ShouldNotifyWhenAdded,
            };
        }
    }
}
