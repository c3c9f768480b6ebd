/*
 * An event with no payload; publishing it signals the condition by type alone.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Events
{
    public record CorruptedSetupDetected : IEvent;


}
