/*
 * Event carrying one flag, IsEnabled, which must be set at construction.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerFeatureAvailabilityChanged : IEvent
{
    public required bool IsEnabled { get; init; }
}
