/*
 * Event carrying the internal power state, published by PowerChangeHandler.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Common.PowerProfile.Events;

public record PowerStateChanged : IEvent
{
    public required Models.PowerState State { get; init; }
}
