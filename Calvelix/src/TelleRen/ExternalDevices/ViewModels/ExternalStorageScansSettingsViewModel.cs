/*
 * A settings screen with two toggles: one for external-device notifications and one for including
 * external devices in scans. Opening the screen queries the client for each state in turn.
 * Status-changed events from the service update the same properties while the screen exists. The
 * toggle methods only send commands to the client. The bound properties change only through the
 * query on open or through those events.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.ExternalDevices.ViewModels;

public class ExternalStorageScansSettingsViewModel : AppScreen, IWithHeader,
    IHandle<ExternalDeviceNotificationStatusChanged>, IHandle<IncludeExternalDevicesToScanStatusChanged>
{
    private readonly IExternalDeviceClient _externalDeviceClient;
    private bool _isExternalDeviceScanningOn;
    private bool _areExternalDevicesIncludedToScans;

    public ExternalStorageScansSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExternalDeviceClient externalDeviceClient
    ) : base(eventAggregator, analyticsController)
    {
        _externalDeviceClient = externalDeviceClient;
        // Texts are looked up by resource key name via nameof. These translation properties are
        // set once and raise no change notification.
        ScanExternalStorageTitleTranslation = GetTranslation(nameof(Texts.Antivirus_Settings_ExternalStorageScans_ScanTitle));
        ScanExternalStorageDescriptionTranslation =
            GetTranslation(nameof(Texts.Antivirus_Settings_ExternalStorageScans_ScanDescription));
        ExternalStorageNotificationTitleTranslation =
            GetTranslation(nameof(Texts.Antivirus_Settings_ExternalStorageScans_NotificationTitle));
        ExternalStorageNotificationDescriptionTranslation =
            GetTranslation(nameof(Texts.Antivirus_Settings_ExternalStorageScans_NotificationDescription));
        HeaderModel = new NavigationScreenHeaderModel()
        {
            HeaderText = GetTranslation(nameof(Texts.Antivirus_Settings_ExternalStorageScans_Title))
        };
    }

    public ITranslation ExternalStorageNotificationDescriptionTranslation { get; set; }
    public ITranslation ExternalStorageNotificationTitleTranslation { get; set; }
    public ITranslation ScanExternalStorageDescriptionTranslation { get; set; }
    public ITranslation ScanExternalStorageTitleTranslation { get; set; }

    public bool IsExternalDeviceScanningOn
    {
        get => _isExternalDeviceScanningOn;
        // Set raises a property change, so a status event arriving while the screen is visible
        // moves the bound toggle.
        set => Set(ref _isExternalDeviceScanningOn, value);
    }

    public bool AreExternalDevicesIncludedToScan
    {
        get => _areExternalDevicesIncludedToScans;
        set => Set(ref _areExternalDevicesIncludedToScans, value);
    }

    public Task HandleAsync(ExternalDeviceNotificationStatusChanged message, CancellationToken cancellationToken)
    {
        // Despite its name, this property tracks the notification setting. The same event also
        // drives the analytics report in ExternalDeviceAnalyticsManager.
        IsExternalDeviceScanningOn = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(IncludeExternalDevicesToScanStatusChanged message, CancellationToken cancellationToken)
    {
        AreExternalDevicesIncludedToScan = message.IsOn;
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task ToggleExternalDeviceScanNotifications(bool shouldEnable)
    {
        // The property is not set here. The toggle's displayed state is confirmed by the status
        // event that follows, or by the query on the next open.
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
        // As with notifications, AreExternalDevicesIncludedToScan is left for the status event to
        // update.
        if (shouldEnable)
        {
            await _externalDeviceClient.IncludeExternalDevicesToScan();
        }
        else
        {
            await _externalDeviceClient.ExcludeExternalDevicesFromScan();
        }
    }

    internal override async Task ScreenOpened()
    {
        // The queries run one after the other: the include-status request starts only after the
        // notification status has been applied.
        await SetExternalDevicesToggleStatus();
        await SetIncludeExternalDevicesToScanToggleStatus();
    }

    private async Task SetExternalDevicesToggleStatus()
    {
        var res = await _externalDeviceClient.GetExternalDevicesNotificationStatus();

        // Only a successful result updates the toggle. Otherwise the property keeps its current
        // value, which is false on the first open.
        res.OnSuccess(status => { IsExternalDeviceScanningOn = status.IsNotificationsOn; });
    }
    
    private async Task SetIncludeExternalDevicesToScanToggleStatus()
    {
        var res = await _externalDeviceClient.GetIncludeExternalDeviceToScanStatus();

        // The same rule applies here: a failed query leaves the include toggle unchanged.
        res.OnSuccess(status => { AreExternalDevicesIncludedToScan = status.ShouldInclude; });
    }
}
