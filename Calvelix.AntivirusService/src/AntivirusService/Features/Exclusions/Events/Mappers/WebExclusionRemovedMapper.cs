/*
 * Maps a web-exclusion-removed event to its Contracts form, carrying over identifier, URL, domain
 * and type.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events.Mappers
{
    public class WebExclusionRemovedMapper : EventMapper<WebExclusionRemoved, Contracts.Exclusions.Events.WebExclusionRemoved>
    {
        protected override Contracts.Exclusions.Events.WebExclusionRemoved MapInternal(WebExclusionRemoved @event)
        {
            // No notification flag is set here; only the added-event mapper carries
            // ShouldNotifyWhenAdded.
            return new Contracts.Exclusions.Events.WebExclusionRemoved
            {
                Id = @event.Id,
                Url = @event.Url,
                Domain = @event.Domain,
                Type = @event.Type,
            };
        }
    }
}
