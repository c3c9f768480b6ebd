/*
 * Publishes ExternalDeviceReadyToBeScanned when an external device connects, but at most once per
 * notification interval for each device id. The time of the last notification is kept per device
 * in a repository and is written only after the publish returns. A connection that arrives while a
 * scan or its initialization is running is dropped without a notice and without a stored time.
 * That device is therefore notified again on its next connection, once no scan is running.
 */
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.Features.ExternalDevices.Events;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Options;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class
    ExternalDeviceScanNotificationManager : IHandle<ExternalDeviceConnected>
{
    private readonly IScanStarter _scanStarter;
    private readonly IExternalDeviceScanNotificationRepository _scanNotificationRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly IEventAggregator _eventAggregator;
    private readonly ExternalDeviceScanOptions _options;

    public ExternalDeviceScanNotificationManager(IScanStarter scanStarter,
        IExternalDeviceScanNotificationRepository scanNotificationRepository,
        ITimeProvider timeProvider, IEventAggregator eventAggregator,
        ExternalDeviceScanOptions options)
    {
        _scanStarter = scanStarter;
        _scanNotificationRepository = scanNotificationRepository;
        _timeProvider = timeProvider;
        _eventAggregator = eventAggregator;
        _options = options;
        _eventAggregator.Subscribe(this);
    }

    /// <summary>
    /// The order matters: the publish comes before the time update. If publishing throws, no time
    /// is stored and the next connection for that device tries again.
    /// </summary>
    public async Task HandleAsync(ExternalDeviceConnected message, CancellationToken cancellationToken)
    {
        if (_scanStarter.IsInitializationOrScanInProgress()) return;

        var hasNotificationIntervalPassed = await HasNotificationIntervalPassed(message.DeviceId);
        if (!hasNotificationIntervalPassed) return;

        await NotifyExternalDeviceCanBeScanned(message.DeviceName, message.DevicePath);
        await UpdateLastNotificationTime(message.DeviceId, _timeProvider.NowUtc());
    }

    /// <summary>
    /// A device with no stored record has never been notified, so it counts as due. Otherwise the
    /// decision is handed to Time.IsIntervalPassed with the stored time and the configured
    /// NotificationInterval.
    /// </summary>
    private async Task<bool> HasNotificationIntervalPassed(string deviceId)
    {
        var scanNotification =
            await _scanNotificationRepository.GetScanNotification(deviceId);
        if (scanNotification == null) return true;

        return Time.IsIntervalPassed(_timeProvider, scanNotification.LastNotificationTime,
            _options.NotificationInterval);
    }

    private async Task NotifyExternalDeviceCanBeScanned(string deviceName, string devicePath)
    {
        await _eventAggregator.PublishAsync(new ExternalDeviceReadyToBeScanned
        {
            DeviceName = deviceName, DevicePath = devicePath
        });
    }

    /// <summary>
    /// The time passed in comes from the time provider in UTC, so stored values are UTC.
    /// </summary>
    private async Task UpdateLastNotificationTime(string deviceId, DateTime notifiedAt)
    {
        await _scanNotificationRepository.UpdateNotificationTime(deviceId, notifiedAt);
    }
}
