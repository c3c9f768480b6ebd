/*
 * Event carrying a WebContentBlockerDeviceState; State is required, so it must be set when the
 * event is created.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerDeviceStateChanged : IEvent
{
    public required WebContentBlockerDeviceState State { get; init; }
}
