namespace Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

public record ExternalDeviceNotificationStatus
{
    /// <summary>
    /// Required, so the status can't be created without this value.
    /// </summary>
    public required bool IsNotificationsOn { get; init; }
}
