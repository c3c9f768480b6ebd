/*
 * Event record with no data of its own, so its type alone forms the message.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record FailedToInitializeWebContentBlocker : IEvent;
