/*
 * Copies only Name from the internal event into the contract UnremovableThreatDetected; no other
 * field crosses over.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class UnremovableThreatDetectedMapper : EventMapper<UnremovableThreatDetected, Contracts.Quarantine.Events.UnremovableThreatDetected>
{
    protected override Contracts.Quarantine.Events.UnremovableThreatDetected MapInternal(UnremovableThreatDetected @event)
    {
        return new Contracts.Quarantine.Events.UnremovableThreatDetected
        {
            Name = @event.Name
        };
    }
}
