/*
 * Turns on, turns off and reads two separate external-device settings: whether notifications are
 * on, and whether such devices are included in scans.
 */
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IExternalDeviceClient
{
    Task<Result> TurnOffExternalDeviceNotification();
    Task<Result> TurnOnExternalDeviceNotification();
    Task<Result<ExternalDeviceNotificationStatus>> GetExternalDevicesNotificationStatus();

    Task<Result> IncludeExternalDevicesToScan();
    Task<Result> ExcludeExternalDevicesFromScan();
    Task<Result<IncludeExternalDeviceToScanStatus>> GetIncludeExternalDeviceToScanStatus();
}
