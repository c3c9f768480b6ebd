/*
 * Asynchronous contract with paired on and off calls for two external-device settings,
 * notification and inclusion in scans, each with a getter that returns its current status.
 */
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

namespace Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs;

public interface IExternalDevicesHubServer {
    Task TurnOffExternalDeviceNotification();
    Task TurnOnExternalDeviceNotification();
    Task<ExternalDeviceNotificationStatus> GetExternalDevicesNotificationStatus();
    Task IncludeExternalDevicesToScan();
    Task ExcludeExternalDevicesFromScan();
    Task<IncludeExternalDeviceToScanStatus> GetIncludeExternalDeviceNotificationToScanStatus();
}
