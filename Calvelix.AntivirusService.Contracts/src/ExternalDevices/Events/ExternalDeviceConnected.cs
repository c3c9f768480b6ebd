/*
 * Immutable record for a connected device; `required` forces both properties to be set at
 * creation.
 */
namespace Calvelix.AntivirusService.Contracts.ExternalDevices.Events;

public record ExternalDeviceConnected
{
    public required string Path { get; init; }

    public required string FriendlyName { get; init; }
}
