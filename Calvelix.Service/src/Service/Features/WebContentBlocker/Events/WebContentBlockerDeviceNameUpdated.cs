/*
 * Event record that carries a required device name and a required flag marking a background
 * refresh.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerDeviceNameUpdated : IEvent
{
    public required string DeviceName { get; init; }
    public required bool IsBackgroundRefresh { get; init; }
}
