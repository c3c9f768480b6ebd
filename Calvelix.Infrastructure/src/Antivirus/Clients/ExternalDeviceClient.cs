/*
 * Forwards external device settings to the external device hub: turning device notifications on or
 * off, including devices in scans or excluding them, and reading both statuses. Setters use Invoke
 * and return a plain Result, and the two status readers use Get and return the hub's value wrapped
 * in a Result.
 */
using Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ExternalDeviceClient : IExternalDeviceClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ExternalDeviceClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result> TurnOffExternalDeviceNotification()
    {
        return await _antivirusConnection.ExternalDeviceHub.Invoke(h => h.TurnOffExternalDeviceNotification());
    }

    public async Task<Result> TurnOnExternalDeviceNotification()
    {
        return await _antivirusConnection.ExternalDeviceHub.Invoke(h => h.TurnOnExternalDeviceNotification());
    }

    public async Task<Result<ExternalDeviceNotificationStatus>> GetExternalDevicesNotificationStatus()
    {
        return await _antivirusConnection.ExternalDeviceHub.Get(h => h.GetExternalDevicesNotificationStatus());
    }

    public async Task<Result> IncludeExternalDevicesToScan() 
    {
        return await _antivirusConnection.ExternalDeviceHub.Invoke(h => h.IncludeExternalDevicesToScan());
    }

    public async Task<Result> ExcludeExternalDevicesFromScan()
    {
        return await _antivirusConnection.ExternalDeviceHub.Invoke(h => h.ExcludeExternalDevicesFromScan());
    }

    public async Task<Result<IncludeExternalDeviceToScanStatus>> GetIncludeExternalDeviceToScanStatus()
    {
        // The hub method called here is GetIncludeExternalDeviceNotificationToScanStatus, whose
        // name differs from this wrapper's. Its value comes back as
        // IncludeExternalDeviceToScanStatus.
        return await _antivirusConnection.ExternalDeviceHub.Get(h => h.GetIncludeExternalDeviceNotificationToScanStatus());
    }
}
