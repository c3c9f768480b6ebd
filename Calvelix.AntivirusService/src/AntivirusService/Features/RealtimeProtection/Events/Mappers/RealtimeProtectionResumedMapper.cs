/*
 * Converts the internal RealtimeProtectionResumed event into its contract version. No field is
 * copied, so each call returns a new, empty contract event.
 */
using ContractEvents = Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;

public class RealtimeProtectionResumedMapper : EventMapper<RealtimeProtectionResumed, ContractEvents.RealtimeProtectionResumed>
{
    protected override ContractEvents.RealtimeProtectionResumed MapInternal(RealtimeProtectionResumed @event)
    {
        return new ContractEvents.RealtimeProtectionResumed();
    }
}
