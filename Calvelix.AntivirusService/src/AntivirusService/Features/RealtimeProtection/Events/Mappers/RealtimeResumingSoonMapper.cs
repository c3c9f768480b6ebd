/*
 * Converts the internal RealtimeResumingSoon event into its contract counterpart. It copies the
 * ResumingIn value unchanged, so listeners receive the same value the internal event holds.
 */
using ContractEvents = Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;

public class RealtimeResumingSoonMapper : EventMapper<RealtimeResumingSoon, ContractEvents.RealtimeResumingSoon>
{
    protected override ContractEvents.RealtimeResumingSoon MapInternal(RealtimeResumingSoon @event)
    {
        return new ContractEvents.RealtimeResumingSoon
        {
            ResumingIn = @event.ResumingIn
        };
    }
}
