/*
 * Immutable record that holds only the required path of a disconnected external device.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

public record ExternalDeviceDisconnected
{
    public required string DevicePath { get; init; }
}
