/*
 * Internal event that reports whether web content blocking is enabled and whether it has an error.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerStateChanged : IEvent
{
    public required bool IsEnabled { get; init; }
    public required bool HasError { get; init; }
}
