/*
 * Backs the external storage scan settings screen with two toggle states: external device
 * notifications, and whether external devices are included in scans. When the screen opens it
 * reads both states from the external device client, and afterwards the status-changed messages
 * from the event aggregator overwrite them. The toggle methods only send the on or off request to
 * the client and leave the properties alone, so the shown state changes when a status message
 * arrives or the screen is opened again. Back navigation goes through the app navigator.
 */
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.ExternalDevices.ViewModels;

public class ExternalStorageScanSettingsViewModel
    : AppScreen,
        IHandle<ExternalDeviceNotificationStatusChanged>,
        IHandle<IncludeExternalDevicesToScanStatusChanged>
{
    private readonly IExternalDeviceClient _externalDeviceClient;
    private readonly IAppNavigator _appNavigator;
    /// <summary>
    /// Backing field for IsExternalDeviceScanningOn; it holds whether external device notifications
    /// are on, since it is set from IsNotificationsOn and from the notification status message.
    /// </summary>
    private bool _isExternalDeviceScanningOn;
    private bool _areExternalDevicesIncludedToScans;

    public ExternalStorageScanSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExternalDeviceClient externalDeviceClient,
        IAppNavigator appNavigator
    )
        : base(eventAggregator, analyticsController)
    {
        _externalDeviceClient = externalDeviceClient;
        _appNavigator = appNavigator;
    }

    public bool IsExternalDeviceScanningOn
    {
        get => _isExternalDeviceScanningOn;
        set => Set(ref _isExternalDeviceScanningOn, value);
    }

    public bool AreExternalDevicesIncludedToScan
    {
        get => _areExternalDevicesIncludedToScans;
        set => Set(ref _areExternalDevicesIncludedToScans, value);
    }

    /// <summary>
    /// Handlers for the IHandle messages; each returns a completed task because setting the
    /// property is synchronous.
    /// </summary>
    public Task HandleAsync(ExternalDeviceNotificationStatusChanged message, CancellationToken cancellationToken)
    {
        IsExternalDeviceScanningOn = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(IncludeExternalDevicesToScanStatusChanged message, CancellationToken cancellationToken)
    {
        AreExternalDevicesIncludedToScan = message.IsOn;
        return Task.CompletedTask;
    }

    public async Task GoBackToSettings()
    {
        await _appNavigator.GoToPreviousScreen();
    }

    /// <summary>
    /// Called by the view with the toggle's new checked state, e.g. true sends
    /// TurnOnExternalDeviceNotification; the property is not set here.
    /// </summary>
    public async Task ToggleExternalDeviceScanNotifications(bool shouldEnable)
    {
        if (shouldEnable)
        {
            await _externalDeviceClient.TurnOnExternalDeviceNotification();
        }
        else
        {
            await _externalDeviceClient.TurnOffExternalDeviceNotification();
        }
    }

    public async Task ToggleIncludeExternalDeviceToScans(bool shouldEnable)
    {
        if (shouldEnable)
        {
            await _externalDeviceClient.IncludeExternalDevicesToScan();
        }
        else
        {
            await _externalDeviceClient.ExcludeExternalDevicesFromScan();
        }
    }

    /// <summary>
    /// Reads the two statuses one after the other, notifications first; the second request starts
    /// only after the first has completed.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await SetExternalDevicesToggleStatus();
        await SetIncludeExternalDevicesToScanToggleStatus();
    }

    private async Task SetExternalDevicesToggleStatus()
    {
        var externalDeviceNotificationStatusResult = await _externalDeviceClient.GetExternalDevicesNotificationStatus();

        // The property is assigned inside the OnSuccess callback, so the toggle takes its value
        // only through the result's success path.
        externalDeviceNotificationStatusResult.OnSuccess(externalDeviceNotificationStatus =>
        {
            IsExternalDeviceScanningOn = externalDeviceNotificationStatus.IsNotificationsOn;
        });
    }

    private async Task SetIncludeExternalDevicesToScanToggleStatus()
    {
        var includeExternalDeviceToScanStatusResult =
            await _externalDeviceClient.GetIncludeExternalDeviceToScanStatus();

        includeExternalDeviceToScanStatusResult.OnSuccess(includeExternalDeviceToScanStatus =>
        {
            AreExternalDevicesIncludedToScan = includeExternalDeviceToScanStatus.ShouldInclude;
        });
    }
}
