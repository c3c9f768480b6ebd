namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerDeviceNameUpdated
{
    public required string DeviceName { get; init; }
    public required bool IsBackgroundRefresh { get; init; }
}
