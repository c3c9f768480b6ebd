/*
 * Receives ExternalDeviceReadyToBeScanned events through Caliburn.Micro's IHandle and shows a
 * custom notification offering a scan of that device. The device name and path are copied from the
 * event into a notification context, which the notifier shows with
 * ExternalDeviceReadyToBeScannedViewModel.
 */
using Caliburn.Micro;
using TelleRen.ExternalDevices.Models;
using TelleRen.ExternalDevices.Notifications;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;

namespace TelleRen.Scan.Managers;

public class ExternalDeviceScanNotificationManager : IHandle<ExternalDeviceReadyToBeScanned>
{
    private readonly ICustomNotificationNotifier _notifier;

    public ExternalDeviceScanNotificationManager(ICustomNotificationNotifier notifier)
    {
        _notifier = notifier;
    }

    public async Task HandleAsync(ExternalDeviceReadyToBeScanned message, CancellationToken cancellationToken)
    {
        // The cancellation token is not passed on, so it has no effect on showing the
        // notification.
        await NotifyExternalDeviceCanBeScanned(message.DeviceName, message.DevicePath);
    }

    private async Task NotifyExternalDeviceCanBeScanned(string deviceName, string devicePath)
    {
        await _notifier.Show<ExternalDeviceReadyToBeScannedViewModel>(new ExternalDeviceReadyToBeScannedNotificationContext
        {
            DevicePath = devicePath, DeviceName = deviceName
        });
    }
}
