/*
 * Maps the internal RealtimeProtectionChanged event to its contract counterpart, copying only the
 * Status value. MapInternal supplies this conversion to the EventMapper base.
 */
using ContractEvents = Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;

public class RealtimeProtectionChangedMapper : EventMapper<RealtimeProtectionChanged, ContractEvents.RealtimeProtectionChanged>
{
    protected override ContractEvents.RealtimeProtectionChanged MapInternal(RealtimeProtectionChanged @event)
    {
        return new ContractEvents.RealtimeProtectionChanged
        {
            Status = @event.Status
        };
    }
}
