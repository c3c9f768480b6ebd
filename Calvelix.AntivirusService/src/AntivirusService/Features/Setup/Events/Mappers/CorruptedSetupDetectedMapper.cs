/*
 * Maps the internal CorruptedSetupDetected event to its contract counterpart. The event carries no
 * data, so the mapper only creates an empty contract instance.
 */
using Calvelix.AntivirusService.Contracts.Setup.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Events.Mappers;

public class CorruptedSetupDetectedMapper : EventMapper<CorruptedSetupDetected, Contracts.Setup.Events.CorruptedSetupDetected>
{
    protected override Contracts.Setup.Events.CorruptedSetupDetected MapInternal(CorruptedSetupDetected @event)
    {
        return new Contracts.Setup.Events.CorruptedSetupDetected();
    }
}
