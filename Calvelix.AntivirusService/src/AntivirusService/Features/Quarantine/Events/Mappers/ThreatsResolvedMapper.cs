/*
 * Copies the resolve outcome into the contract event; the two arrays are assigned directly, so the
 * contract object refers to the same array instances as the source event.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class ThreatsResolvedMapper : EventMapper<ThreatsResolved, Contracts.Threats.Events.ThreatsResolved>
{
    protected override Contracts.Threats.Events.ThreatsResolved MapInternal(ThreatsResolved @event)
    {
        return new Contracts.Threats.Events.ThreatsResolved
        {
            SuccessfullyResolvedThreatIds = @event.SuccessfullyResolvedThreatIds,
            FailedToResolveThreatErrors = @event.FailedToResolveThreatErrors,
            RemainsUnresolvedThreats = @event.RemainsUnresolvedThreats,
            ResolveType = @event.ResolveType
        };
    }
}
