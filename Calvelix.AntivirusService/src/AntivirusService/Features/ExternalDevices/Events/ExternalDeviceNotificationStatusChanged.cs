using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events;

public record ExternalDeviceNotificationStatusChanged : IEvent
{
    /// <summary>
    /// A single flag, so one event type reports both on and off.
    /// </summary>
    public required bool IsOn { get; init; }
}
