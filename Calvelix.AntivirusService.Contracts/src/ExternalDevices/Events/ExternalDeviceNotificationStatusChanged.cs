namespace Calvelix.AntivirusService.Contracts.ExternalDevices.Events;

public record ExternalDeviceNotificationStatusChanged
{
    /// <summary>
    /// Named IsOn here but IsNotificationsOn in the status model.
    /// </summary>
    public required bool IsOn { get; init; }
}
