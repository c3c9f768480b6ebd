/*
 * IEvent record with no properties, so the event itself is the whole message.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events;

public record FailedToTurnOnSomeProtections : IEvent;
