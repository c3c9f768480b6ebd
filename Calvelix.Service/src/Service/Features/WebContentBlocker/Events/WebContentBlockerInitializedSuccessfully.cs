/*
 * Event record with no payload; any two instances compare equal by value.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerInitializedSuccessfully : IEvent;
