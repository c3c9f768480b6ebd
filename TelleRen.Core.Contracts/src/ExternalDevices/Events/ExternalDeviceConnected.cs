/*
 * Event payload for a newly connected external device: its identifier, path and display name.
 */
namespace TelleRen.Core.Contracts.ExternalDevices.Events;

public record ExternalDeviceConnected
{
    public required string DeviceId { get; init; }
    public required string Path { get; init; }
    public required string FriendlyName { get; init; }
}
