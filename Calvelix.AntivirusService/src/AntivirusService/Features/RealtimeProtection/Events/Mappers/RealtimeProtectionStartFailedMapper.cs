/*
 * Converts the internal RealtimeProtectionStartFailed event into an empty contract event. Its
 * Reason and Exception are not copied, so the contract event only signals that the start failed.
 */
using ContractEvents = Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;

public class RealtimeProtectionStartFailedMapper : EventMapper<RealtimeProtectionStartFailed, ContractEvents.RealtimeProtectionStartFailed>
{
    protected override ContractEvents.RealtimeProtectionStartFailed MapInternal(RealtimeProtectionStartFailed @event)
    {
        return new ContractEvents.RealtimeProtectionStartFailed();
    }
}
