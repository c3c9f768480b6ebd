/*
 * Event reporting whether the network is available, published by NetworkAvailabilityObserver.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Common.Network.Events;

public record NetworkAvailabilityChanged : IEvent
{
    public required bool IsAvailable { get; init; }
}
