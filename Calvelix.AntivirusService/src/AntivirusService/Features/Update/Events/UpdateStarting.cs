/*
 * Event with no data, signalling that an update is about to begin.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Update.Events;

public record UpdateStarting : IEvent;
