/*
 * Immutable record of a device's path and name, both required at initialization.
 */
namespace TelleRen.ExternalDevices.Models;

public record ExternalDeviceReadyToBeScannedNotificationContext
{
    public required string DevicePath { get; init; }
    public required string DeviceName { get; init; }
}
