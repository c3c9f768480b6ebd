/*
 * Converts the internal FailedToTurnOnSomeProtections event into its contract message. The message
 * carries no data, so subscribers learn only that the event happened.
 */
using Calvelix.AntivirusService.Messaging;

using EventMessage = Calvelix.AntivirusService.Contracts.ProtectionStatus.Events.FailedToTurnOnSomeProtections;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events.Mappers;

public class FailedToTurnOnSomeProtectionsMapper : EventMapper<FailedToTurnOnSomeProtections, EventMessage>
{
    protected override EventMessage MapInternal(FailedToTurnOnSomeProtections @event)
    {
        return new EventMessage();
    }
}
