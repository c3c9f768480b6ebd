using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events;

/// <summary>
/// A disconnect carries only the path, so consumers match devices by DevicePath.
/// </summary>
public record ExternalDeviceDisconnected : IEvent
{
    public required string DevicePath { get; init; }
}
