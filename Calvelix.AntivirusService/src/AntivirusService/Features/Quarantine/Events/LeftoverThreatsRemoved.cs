/*
 * Messaging event with no payload, so the event type alone is the signal.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public record LeftoverThreatsRemoved : IEvent;
