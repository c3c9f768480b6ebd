/*
 * Maps ThreatsReviewed to its contract type; the source has no data, so the result is empty.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class ThreatsReviewedMapper : EventMapper<ThreatsReviewed, Contracts.Threats.Events.ThreatsReviewed>
{
    protected override Contracts.Threats.Events.ThreatsReviewed MapInternal(ThreatsReviewed @event)
    {
        return new Contracts.Threats.Events.ThreatsReviewed();
    }
}
