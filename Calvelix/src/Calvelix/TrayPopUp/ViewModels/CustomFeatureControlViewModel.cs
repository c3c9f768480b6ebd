/*
 * Drives the tray pop-up's quick controls: kill switch, auto-connect, clean web, start with
 * Windows, quick and full antivirus scans, and connecting to a location. Most toggle methods write
 * to storage or a client and leave the displayed flags to be updated by the matching
 * event-aggregator messages handled below. Which tiles show comes from TrayPopUpSettings, which is
 * reloaded whenever the pop-up becomes visible. After each load the view model works out whether
 * any tile is shown and publishes ShowUnpersonalizedScreenMessage. Clean web uses a nullable flag
 * so that a change made while the VPN is up can wait for a reconnect.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using FluentResults;
using NLog;
using TelleRen.Analytics;
using TelleRen.Scan.Models;
using TelleRen.Scan.ViewModels;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Routing.Models;
using Calvelix.TrayPopUp.Messages;
using Calvelix.Utilities;
using IScanClient = Calvelix.Infrastructure.Antivirus.Clients.IScanClient;

namespace Calvelix.TrayPopUp.ViewModels;

public class CustomFeatureControlViewModel :
    AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<AutoConnectStatusChanged>,
    IHandle<CleanWebChanged>,
    IHandle<VpnProtocolChanged>,
    IHandle<UserLoggedIn>,
    IHandle<KillSwitchToggled>,
    IHandle<StartWithOsChanged>,
    IHandle<AvailableFeaturesChanged>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IAntivirusAnalytics _antivirusAnalytics;
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;
    private readonly IAppOsAutoStartManager _appAutoStartManager;
    private readonly IKillSwitchClient _killSwitchClient;
    private readonly IScanClient _scanClient;
    private readonly ISettingsStorage _settingsStorage;
    private readonly IAutoConnectStorage _autoConnectStorage;
    private readonly VpnService _vpn;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly VpnProtocolSettings _vpnProtocolSettings;
    private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
    private readonly IAppNavigator _appNavigator;

    private string _cleanWebWarningText;
    /// <summary>
    /// Three states: true or false mirror the stored setting, while null means either not loaded
    /// yet or a change waiting for the user to reconnect (see ToggleCleanWeb).
    /// </summary>
    private bool? _isCleanWebOn;
    private bool _isKillSwitchOn;
    private bool _isAutoConnectOn;
    private bool _isStartWithWindowsOn;
    private bool _isVisible;
    /// <summary>
    /// Not exposed as a property; it only feeds the ShowUnpersonalizedScreenMessage that
    /// RefreshSettingsSectionVisibility publishes.
    /// </summary>
    private bool _isSettingsSectionVisible;
    private bool _showCleanWebReconnectWarning;
    private bool _showKillSwitchWarning;
    private bool _isScanning;
    private bool _isAntivirusVisible;
    private bool _isQuickScanVisible;
    private bool _isFullScanVisible;
    private TrayPopUpSettings _trayPopUpSettings;

    public CustomFeatureControlViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ISettingsStorage settingsStorage,
        IAutoConnectStorage autoConnectStorage,
        IKillSwitchClient killSwitchClient,
        IVpnConnectionManager vpnConnectionManager,
        IAppOsAutoStartManager appAutoStartManager,
        VpnService vpn,
        VpnProtocolSettings vpnProtocolSettings,
        IScanClient scanClient,
        IAntivirusAnalytics antivirusAnalytics,
        IAntivirusCompatibilityChecker antivirusCompatibilityChecker,
        ScanDataModel scanDataModel,
        IAntivirusSetupProcessManager antivirusSetupProcessManager,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _autoConnectStorage = autoConnectStorage;
        _killSwitchClient = killSwitchClient;
        _vpnConnectionManager = vpnConnectionManager;
        _appAutoStartManager = appAutoStartManager;
        _vpn = vpn;
        _vpnProtocolSettings = vpnProtocolSettings;
        _scanClient = scanClient;
        _antivirusAnalytics = antivirusAnalytics;
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        ScanDataModel = scanDataModel;
        _antivirusSetupProcessManager = antivirusSetupProcessManager;
        _appNavigator = appNavigator;
        AcknowledgeKillSwitchCommand = new RelayCommand(AcknowledgeKillSwitch);
        // AllowConcurrentExecutions lets the command start again while an earlier Reconnect is
        // still running, instead of staying disabled until it ends.
        ReconnectCommand = new AsyncRelayCommand(Reconnect, AsyncRelayCommandOptions.AllowConcurrentExecutions);

        // The settings load runs without being awaited. TrayPopUpSettings stays null until it
        // completes; until then the kill switch warning reads the stored settings itself.
        LoadTrayPopUpSettings().Forget();
    }

    public IRelayCommand AcknowledgeKillSwitchCommand { get; }

    public IAsyncRelayCommand ReconnectCommand { get; }

    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            // Set returns false when the value is unchanged, so assigning true again does not
            // reload the settings; only a hidden-to-visible change does.
            if (!Set(ref _isVisible, value))
                return;

            if (value)
            {
                // Each time the pop-up becomes visible, tile visibility is reread from storage and
                // the section check is redone.
                LoadTrayPopUpSettings().Forget();
            }
        }
    }

    public bool ShowCleanWebReconnectWarning
    {
        get => _showCleanWebReconnectWarning;
        private set => Set(ref _showCleanWebReconnectWarning, value);
    }

    public bool ShowKillSwitchWarning
    {
        get => _showKillSwitchWarning;
        private set => Set(ref _showKillSwitchWarning,
            value);
    }

    public TrayPopUpSettings TrayPopUpSettings
    {
        get => _trayPopUpSettings;
        private set => Set(ref _trayPopUpSettings, value
        );
    }

    /// <summary>
    /// Read straight from the connection manager and not stored here, so the VpnStateChanged
    /// handler has to raise the change notification for bindings.
    /// </summary>
    public VpnState VpnState => _vpnConnectionManager.VpnState;

    public bool IsKillSwitchOn
    {
        get => _isKillSwitchOn;
        private set => Set(ref _isKillSwitchOn, value);
    }

    public bool IsAutoConnectOn
    {
        get => _isAutoConnectOn;
        private set => Set(ref _isAutoConnectOn, value);
    }

    public bool? IsCleanWebOn
    {
        get => _isCleanWebOn;
        private set => Set(ref _isCleanWebOn, value);
    }

    public bool IsStartWithWindowsOn
    {
        get => _isStartWithWindowsOn;
        private set => Set(ref _isStartWithWindowsOn,
            value);
    }

    public string CleanWebWarningText
    {
        get => _cleanWebWarningText;
        private set => Set(ref _cleanWebWarningText, value);
    }

    public ScanDataModel ScanDataModel { get; }

    public bool IsAntivirusVisible
    {
        get => _isAntivirusVisible;
        set
        {
            // The section refresh and both scan notifications run on every assignment, even when
            // Set reports no change, because IsQuickScanVisible and IsFullScanVisible are computed
            // from this value.
            Set(ref _isAntivirusVisible, value);
            RefreshSettingsSectionVisibility().Forget();
            NotifyOfPropertyChange(nameof(IsQuickScanVisible));
            NotifyOfPropertyChange(nameof(IsFullScanVisible));
        }
    }

    public bool IsQuickScanVisible
    {
        // The stored choice only counts while antivirus is available: with IsAntivirusVisible
        // false this returns false even if quick scan was chosen. The setter writes only the
        // stored choice.
        get => IsAntivirusVisible && _isQuickScanVisible;
        set => Set(ref _isQuickScanVisible, value);
    }

    public bool IsFullScanVisible
    {
        get => IsAntivirusVisible && _isFullScanVisible;
        set => Set(ref _isFullScanVisible, value);
    }

    public bool IsScanning
    {
        get => _isScanning;
        set => Set(ref _isScanning, value);
    }

    public Location? MostRecentLocation => _vpnConnectionManager.MostRecentLocation;

    public Task HandleAsync(AutoConnectStatusChanged message, CancellationToken cancellationToken)
    {
        IsAutoConnectOn = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
    {
        // Antivirus tiles need both a compatible system and the Antivirus feature in the message's
        // list; if either is missing, they are hidden.
        IsAntivirusVisible = IsAntivirusSupported() && message.AvailableFeatures.Contains(AvailableFeature.Antivirus);
        return Task.CompletedTask;
    }

    public Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
    {
        IsCleanWebOn = message.IsOn;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(KillSwitchToggled message, CancellationToken cancellationToken)
    {
        IsKillSwitchOn = message.IsOn;
        // The warning is rechecked on every toggle, so switching the kill switch off also hides
        // the warning.
        await UpdateKillSwitchWarningVisibility(IsKillSwitchOn);
    }

    public Task HandleAsync(StartWithOsChanged message, CancellationToken cancellationToken)
    {
        IsStartWithWindowsOn = message.IsAutoStartOn;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        await RefreshKillSwitch();
    }

    public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
    {
        // A protocol change clears the pending clean web warning without touching IsCleanWebOn; if
        // that flag is null, the next VpnStateChanged reloads it from storage.
        ShowCleanWebReconnectWarning = false;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(VpnState));

        // A null clean web flag is resolved on the next VPN state change: ToggleCleanWeb's first
        // branch loads the stored value and hides the warning.
        if (IsCleanWebOn is null)
        {
            await ToggleCleanWeb();
        }
    }

    public async Task ConnectTo(Location location)
    {
        await _vpn.TryConnect(location, ConnectionChangeIntent.TrayPopup, ConnectionReason.Regular);
    }

    public async Task ShowPersonalization()
    {
        ShowCleanWebReconnectWarning = false;

        await PublishMessageSilently(new ShowPersonalizationScreenMessage(true));
    }

    /// <summary>
    /// IsKillSwitchOn is not changed here; it follows KillSwitchToggled messages. Only
    /// DomainException is caught and logged; other exceptions reach the caller.
    /// </summary>
    public async Task ToggleKillSwitchAsync()
    {
        try
        {
            if (IsKillSwitchOn)
            {
                await _killSwitchClient.DisableKillSwitch();
            }
            else
            {
                await _killSwitchClient.EnableKillSwitch();
            }
        }
        catch (DomainException e)
        {
            _logger.Error(e, "Exception thrown");
        }
    }

    public async Task ToggleAutoConnect()
    {
        // Saves the inverse of the shown state; IsAutoConnectOn itself is only updated by
        // AutoConnectStatusChanged.
        await _autoConnectStorage.SaveAutoConnectEnabled(!IsAutoConnectOn, true);
    }

    public async Task ToggleCleanWeb()
    {
        // The warning text is picked from the stored value, not the shown one: stored on gives the
        // disable message, stored off gives the enable message.
        var isCleanWebOn = await _settingsStorage.GetCleanWeb();

        CleanWebWarningText = isCleanWebOn
            ? Texts.TrayPopUp_CleanWeb_ReconnectMessageDisable
            : Texts.TrayPopUp_CleanWeb_ReconnectMessageEnable;

        // Three cases. Null: adopt the stored value. VPN neither disconnected nor disconnecting:
        // set null and show the reconnect warning, saving nothing. Otherwise: flip and save at
        // once. Example: stored true, shown true, VPN connected, so the flag becomes null and the
        // disable text shows until Reconnect or a state change.
        if (IsCleanWebOn is null)
        {
            IsCleanWebOn = isCleanWebOn;
            ShowCleanWebReconnectWarning = false;
        }
        else if (VpnState.IsNotDisconnectedOrDisconnecting())
        {
            IsCleanWebOn = null;
            ShowCleanWebReconnectWarning = true;
        }
        else
        {
            IsCleanWebOn = !IsCleanWebOn;
            await _settingsStorage.SaveCleanWeb(IsCleanWebOn.Value);
        }
    }

    public async Task ToggleStartWithWindows()
    {
        try
        {
            // Saves the inverse of the shown state, then asks the manager to apply it; any
            // exception from either step is logged and swallowed. IsStartWithWindowsOn follows
            // StartWithOsChanged.
            await _settingsStorage.SaveOsAutoStart(!IsStartWithWindowsOn);
            await _appAutoStartManager.SetAutoStart();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Exception thrown");
        }
    }

    public async Task StartScan(ScanType scanType)
    {
        // While setup is required or running, the click only opens the antivirus screen and no
        // scan starts.
        if (await ShouldShowSetup())
        {
            await ShowAntivirus();
            return;
        }

        // A value other than Quick or Full yields a failed result without calling the scan client.
        Result scanStartResult = scanType switch
        {
            ScanType.Quick => await _scanClient.StartQuickScan(),
            ScanType.Full => await _scanClient.StartFullScan(),
            _ => Result.Fail("Invalid scan type")
        };

        // The antivirus screen opens whatever the result; the in-progress modal opens on top of it
        // only when the start succeeded.
        await ShowAntivirus();

        await scanStartResult.OnSuccessAsync(async () =>
        {
            await _appNavigator.OpenScreen<ScanInProgressViewModel>(RouterType.Modal);
        });

        // The analytics calls and the ScanStartedFromTray message run whether or not the start
        // succeeded. The button label is StartManualScan|TrayQuick for Quick and
        // StartManualScan|TrayFull for anything else.
        _antivirusAnalytics.TriggerManualScanEvent(scanType, true);

        AnalyticsController.TriggerButtonClickEvent("AntivirusScan",
            $"StartManualScan{(scanType == ScanType.Quick ? "|TrayQuick" : "|TrayFull")}").Forget();

        await PublishMessageSilently(new ScanStartedFromTray());
    }

    private async Task ShowAntivirus()
    {
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);

        // Navigation happens first, then the main window is brought forward so the antivirus
        // screen is visible.
        AppSingleInstance.FireBringToFront();
    }

    private void AcknowledgeKillSwitch()
    {
        ShowKillSwitchWarning = false;
    }

    private async Task Reconnect()
    {
        ShowCleanWebReconnectWarning = false;
        // Reads storage again rather than using IsCleanWebOn, which is null while the warning
        // shows. The inverted value is saved before the protocol settings reconnect. Example:
        // stored false becomes true, then Reconnect runs.
        var isCleanWebOn = await _settingsStorage.GetCleanWeb();
        IsCleanWebOn = !isCleanWebOn;
        await _settingsStorage.SaveCleanWeb(IsCleanWebOn.Value);
        await _vpnProtocolSettings.Reconnect();
    }

    private async Task RefreshKillSwitch()
    {
        // ValueOrDefault turns a failed query into false, so an error shows the kill switch as
        // off.
        IsKillSwitchOn = (await _killSwitchClient.IsKillSwitchEnabledAsync()).ValueOrDefault;
        await UpdateKillSwitchWarningVisibility(IsKillSwitchOn);
    }

    private async Task UpdateKillSwitchWarningVisibility(bool isOn)
    {
        // Falls back to reading storage while the constructor's load has not finished. The warning
        // needs all three: kill switch on, its tile visible, and kill-switch notifications
        // enabled. With isOn false, the && stops before the notification setting is read.
        var trayPopUpSettings = TrayPopUpSettings ?? await _settingsStorage.GetTrayPopUpSettings();
        ShowKillSwitchWarning = isOn && trayPopUpSettings.IsKillSwitchVisible &&
                                await _settingsStorage.GetIsKillSwitchNotificationsEnabled();
    }

    private async Task LoadTrayPopUpSettings()
    {
        TrayPopUpSettings = await _settingsStorage.GetTrayPopUpSettings();

        // The scan choices are copied into this view model's fields; their getters still gate them
        // on IsAntivirusVisible.
        IsQuickScanVisible = TrayPopUpSettings.IsQuickScanVisible;
        IsFullScanVisible = TrayPopUpSettings.IsFullScanVisible;

        await RefreshSettingsSectionVisibility();
    }

    private async Task RefreshSettingsSectionVisibility()
    {
        // The section counts as visible if any tile is chosen. The scan terms use the gated
        // getters, so chosen scan tiles do not count while antivirus is unavailable.
        _isSettingsSectionVisible = TrayPopUpSettings.IsKillSwitchVisible ||
                                    TrayPopUpSettings.IsAutoConnectVisible ||
                                    TrayPopUpSettings.IsCleanWebVisible ||
                                    IsQuickScanVisible ||
                                    IsFullScanVisible;

        // Start with Windows counts only when its current state can be read:
        // InitializeStartWithWindows sets the section flag after a successful read and leaves it
        // unchanged on DomainException.
        if (TrayPopUpSettings.IsStartWithWindowsVisible)
        {
            InitializeStartWithWindows();
        }

        // The message carries the inverse, true when no tile is shown. Example: every tile off
        // except start with Windows, and the read succeeds, so false is sent.
        await PublishMessageSilently(new ShowUnpersonalizedScreenMessage(!_isSettingsSectionVisible));
    }

    private void InitializeStartWithWindows()
    {
        try
        {
            IsStartWithWindowsOn = _appAutoStartManager.GetAutoStartEnabled();

            _isSettingsSectionVisible = true;
        }
        catch (DomainException e)
        {
            _logger.Error(e, "Exception thrown");
        }
    }

    private bool IsAntivirusSupported() => _antivirusCompatibilityChecker.IsAntivirusCompatible();

    /// <summary>
    /// IsSetupRequired is awaited first, and IsSetupInProgress is read only when it returns false;
    /// either being true sends the user to setup.
    /// </summary>
    private async Task<bool> ShouldShowSetup() =>
        await _antivirusSetupProcessManager.IsSetupRequired() || _antivirusSetupProcessManager.IsSetupInProgress;
}
