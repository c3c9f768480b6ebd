/*
 * Maps LeftoverThreatsRemoved to its contract type; nothing is read from the source, so the
 * contract event carries no data.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class LeftoverThreatsRemovedMapper : EventMapper<LeftoverThreatsRemoved, Contracts.Threats.Events.LeftoverThreatsRemoved>
{
    protected override Contracts.Threats.Events.LeftoverThreatsRemoved MapInternal(LeftoverThreatsRemoved @event)
    {
        return new Contracts.Threats.Events.LeftoverThreatsRemoved();
    }
}
