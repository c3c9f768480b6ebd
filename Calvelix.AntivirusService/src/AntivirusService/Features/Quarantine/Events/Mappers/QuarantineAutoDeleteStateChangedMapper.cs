/*
 * Copies IsOn and StartedAt into the contract event; a null StartedAt, as published when
 * auto-delete stops, passes through unchanged.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class QuarantineAutoDeleteStateChangedMapper : EventMapper<QuarantineAutoDeleteStateChanged, Contracts.Quarantine.Events.QuarantineAutoDeleteStateChanged>
{
    protected override Contracts.Quarantine.Events.QuarantineAutoDeleteStateChanged MapInternal(QuarantineAutoDeleteStateChanged @event)
    {
        return new Contracts.Quarantine.Events.QuarantineAutoDeleteStateChanged
        {
            IsOn = @event.IsOn,
            StartedAt = @event.StartedAt
        };
    }
}
