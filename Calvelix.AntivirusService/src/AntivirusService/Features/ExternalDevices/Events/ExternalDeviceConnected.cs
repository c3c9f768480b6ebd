using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events;

/// <summary>
/// DevicePath is the value a later ExternalDeviceDisconnected uses to match this device.
/// </summary>
public record ExternalDeviceConnected : IEvent
{
    public required string DeviceId { get; init; }
    public required string DevicePath { get; init; }
    public required string DeviceName { get; init; }
}
