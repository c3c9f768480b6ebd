/*
 * Event payload for an external device removal; it identifies the device only by its path.
 */
namespace TelleRen.Core.Contracts.ExternalDevices.Events;

public record ExternalDeviceDisconnected
{
    public required string DevicePath { get; init; }
}
