/*
 * Record pairing a device identifier with the time of its last notification.
 */
namespace TelleRen.Persistence.Contracts.Scanning;

public record ExternalDeviceScanNotification
{
    public int Id { get; set; }

    public string DeviceId { get; set; }

    public DateTime LastNotificationTime { get; set; }
}
