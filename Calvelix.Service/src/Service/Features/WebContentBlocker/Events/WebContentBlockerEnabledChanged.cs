/*
 * Event carrying one flag, IsEnabled, which is required at construction.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerEnabledChanged : IEvent
{
    public required bool IsEnabled { get; init; }
}
