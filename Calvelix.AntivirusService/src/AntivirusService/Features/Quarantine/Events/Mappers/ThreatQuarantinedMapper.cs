/*
 * Copies the integer threat id and the string quarantine id into the contract ThreatQuarantined.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class ThreatQuarantinedMapper : EventMapper<ThreatQuarantined, Contracts.Threats.Events.ThreatQuarantined>
{
    protected override Contracts.Threats.Events.ThreatQuarantined MapInternal(ThreatQuarantined @event)
    {
        return new Contracts.Threats.Events.ThreatQuarantined
        {
            ThreatId = @event.ThreatId,
            QuarantineId = @event.QuarantineId
        };
    }
}
