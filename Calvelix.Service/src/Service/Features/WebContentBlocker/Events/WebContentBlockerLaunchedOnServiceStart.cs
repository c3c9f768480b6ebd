/*
 * Event record with no payload; any two instances compare equal.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerLaunchedOnServiceStart : IEvent;
