/*
 * Exposes external-device settings to hub clients by turning each call into a MediatR command or
 * query and awaiting the result. The hub holds no state of its own, so all behaviour lives in the
 * handlers those requests reach. Two settings are covered: whether external-device notifications
 * are on, and whether external devices are included in scans, each with on, off and status
 * operations.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using Calvelix.AntivirusService.Features.ExternalDevices.Commands;
using Calvelix.AntivirusService.Features.ExternalDevices.Queries;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Hubs;

public class ExternalDeviceHub : IExternalDevicesHubServer
{
    private readonly IMediator _requestSender;

    public ExternalDeviceHub(IMediator requestSender)
    {
        _requestSender = requestSender;
    }

    public async Task TurnOffExternalDeviceNotification() => await _requestSender.Send(new TurnOffExternalDeviceNotificationCommand());

    public async Task TurnOnExternalDeviceNotification() => await _requestSender.Send(new TurnOnExternalDeviceNotificationCommand());

    public async Task<ExternalDeviceNotificationStatus> GetExternalDevicesNotificationStatus() => await _requestSender.Send(new ExternalDeviceNotificationStatusQuery());

    public async Task IncludeExternalDevicesToScan() => await _requestSender.Send(new IncludeExternalDevicesToScanCommand());
    
    public async Task ExcludeExternalDevicesFromScan() => await _requestSender.Send(new ExcludeExternalDevicesFromScanCommand());

    /// <summary>
    /// Reads the include-in-scan status through the same query that
    /// ExternalDeviceForForScanProvider consults before a scan.
    /// </summary>
    public async Task<IncludeExternalDeviceToScanStatus> GetIncludeExternalDeviceNotificationToScanStatus() => await _requestSender.Send(new IncludeExternalDeviceToScanStatusQuery());
}
