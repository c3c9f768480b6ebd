/*
 * A notification view model shown when an external device connects, offering to scan the device or
 * to stop these notifications. The constructor builds the display text from the device name,
 * shortened to fit, and stores the device path with trailing backslashes removed. Each action
 * delegate calls a service client and then closes the notification. The notification also closes
 * itself when a disconnect message arrives for the same path.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using TelleRen.ExternalDevices.Models;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.ExternalDevices.Notifications;

public class ExternalDeviceReadyToBeScannedViewModel : CustomNotificationViewModel, IHandle<ExternalDeviceDisconnected>
{
    /// <summary>
    /// Longer names are cut to this many characters plus "...". A 20-character name shows its first
    /// 15 characters and the ellipsis.
    /// </summary>
    private const int MaxDeviceLength = 15;
    private readonly IExternalDeviceClient _externalDeviceClient;
    private readonly IScanClient _scanClient;
    private readonly string _devicePath;

    public ExternalDeviceReadyToBeScannedViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExternalDeviceClient externalDeviceClient,
        IScanClient scanClient,
        IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions notificationDisplayOptions,
        ExternalDeviceReadyToBeScannedNotificationContext notificationContext) : base(
        eventAggregator,
        analyticsController, 
        scheduler, 
        notificationSettingsProvider, 
        notificationCategoryStatusUpdater, 
        notificationDisplayOptions)
    {
        _externalDeviceClient = externalDeviceClient;
        _scanClient = scanClient;
        MainText = FormatMainText(notificationContext.DeviceName);
        // The trimmed path is both the scan target and the value that disconnect messages are
        // matched against. For example, "E:\" is stored as "E:".
        _devicePath = GetTrimmedDevicePath(notificationContext.DevicePath);
    }

    public string MainText { get; private set; }
    public override NotificationType Type => NotificationType.Action;
    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;
    public override AnalyticsModel ShownAnalyticsModel => null;
    public override bool IsSuggestToTurnOffFeatureEnabled => false;


    /// <summary>
    /// A new delegate is built on each read. The client call is awaited before closing, so if it
    /// throws, TryCloseAsync is never reached and the notification stays open.
    /// </summary>
    public Func<Task> TurnOffExternalDeviceScanningAction => async () =>
    {
        await _externalDeviceClient.TurnOffExternalDeviceNotification();
        await TryCloseAsync();
    };

    public Func<Task> ScanExternalDeviceAction => async () => {
        await _scanClient.StartExternalDeviceScan(_devicePath);
        await TryCloseAsync();
    };

    public async Task HandleAsync(ExternalDeviceDisconnected message, CancellationToken cancellationToken)
    {
        // A path made only of backslashes trims to empty. Without this guard, a disconnect message
        // carrying an empty path would close the notification.
        if (string.IsNullOrEmpty(_devicePath))
        {
            return;
        }

        // String equality here is ordinal and case-sensitive, so "e:" does not match "E:".
        if (message.DevicePath == _devicePath)
        {
            await TryCloseAsync();
        }
    }

    private static string FormatMainText(string deviceName)
    {
        // The resource string supplies the placeholder, and the invariant culture keeps formatting
        // independent of the user's locale.
        return string.Format(CultureInfo.InvariantCulture,
            Texts.Antivirus_ExternalDevice_Connected_Title,
            GetTrimmedDeviceName(deviceName));
    }

    private static string GetTrimmedDeviceName(string deviceName)
    {
        // A name of exactly 15 characters is returned unchanged. Only names of 16 or more
        // characters are cut.
        if (deviceName.Length <= MaxDeviceLength)
        {
            return deviceName;
        }

        return deviceName.Substring(0, MaxDeviceLength) + "...";
    }
    
    private static string GetTrimmedDevicePath(string devicePath)
    {
        return devicePath.TrimEnd('\\');
    }
}
