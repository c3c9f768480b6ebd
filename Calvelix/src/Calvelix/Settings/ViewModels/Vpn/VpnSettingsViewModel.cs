/*
 * Backs the VPN settings screen. It exposes child view models for the settings sections, mirrors
 * several flags taken from observers and services, and offers commands for the IP rotator,
 * restricted mode and local network visibility. InitializeAsync reads the current values once, and
 * the IHandle methods then keep them in step with events. The toggle commands mostly do not write
 * their flags; they ask storage or a manager for the change, and the handled events are what move
 * the properties. The Factory delegate creates the screen focused on a chosen VpnSetting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.API;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.LocalNetwork;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.CleanWeb;
using Calvelix.Features.PublicBetaTesting.Events;
using Calvelix.Home;
using Calvelix.Settings.Observers;
using Calvelix.Settings.ViewModels.Vpn;
using Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;
using Calvelix.SpeedTest.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Settings.ViewModels.Vpn;

public sealed class VpnSettingsViewModel : AppScreen, IWithHeader, IHandle<NetworkAvailabilityChanged>, IHandle<VpnStateChanged>, IHandle<OnNoBordersStatusChanged>,
    IHandle<RestrictedModeStateChanged>, IHandle<LocalNetworkVisibilityChanged>, IHandle<ListenIpRotatorChanged>, IHandle<MaliciousNetworkDetectionSettingsChanged>
{
    /// <summary>
    /// The delegate's VpnSetting maps to the constructor's last parameter, which otherwise defaults
    /// to VpnSetting.None.
    /// </summary>
    public delegate VpnSettingsViewModel Factory(VpnSetting setting);

    private readonly ILegacyDialogManager _dialogManager;
    private readonly SettingsStorage _settingsStorage;
    private readonly INetworkObserver _networkObserver;
    private readonly IRestrictedModeState _restrictedModeState;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IRestrictionModeManager _restrictionModeManager;
    private readonly ILocalNetworkClient _localNetworkClient;
    private readonly IIpRotatorObserver _ipRotatorObserver;
    private readonly INoBordersObserver _noBordersObserver;
    private readonly ILocalNetworkObserver _localNetworkObserver;
    private readonly IAppNavigator _appNavigator;
    private bool _isNetworkAvailable;
    private bool _isLanInvisible;
    private bool _isIpRotatorEnabled;
    private bool _isNoBordersToggleVisible;
    private VpnState _currentVpnState;
    private VpnSetting _vpnSettingOnFocus;
    private bool _isIpRotatorToggleVisible;
    /// <summary>
    /// Starts true until InitializeAsync reads the VPN state; after that it is true only while the
    /// state is Connected.
    /// </summary>
    private bool _canAccessSpeedTest = true;
    /// <summary>
    /// Starts true until InitializeAsync reads the malicious network detection settings from
    /// storage.
    /// </summary>
    private bool _isInvisibleToLanToggleVisible = true;
    /// <summary>
    /// Nullable so that ResetRestrictedModeToggleTo can pass through null and force change
    /// notifications; it starts false.
    /// </summary>
    private bool? _restrictedModeEnabled = false;

    /// <summary>
    /// Only stores dependencies and builds the commands; the current values are read later in
    /// InitializeAsync, not here.
    /// </summary>
    public VpnSettingsViewModel(
        IEventAggregator eventAggregator, IAnalyticsController analyticsController, AutoStartViewModel autoStart,
        AutoConnectViewModel autoConnect, SelectedProtocolViewModel protocols, CleanWebViewModel cleanWeb, QuickConnectViewModel quickConnect,
        BypasserNavigationViewModel bypasserNavigation, ILegacyDialogManager dialogManager, SettingsStorage settingsStorage,
        INetworkObserver networkObserver, IRestrictedModeState restrictedModeState, IVpnConnectionManager vpnConnectionManager,
        IRestrictionModeManager restrictionModeManager, ILocalNetworkClient localNetworkClient, KillSwitchViewModel killSwitchViewModel,
        IIpRotatorObserver ipRotatorObserver, INoBordersObserver noBordersObserver, ILocalNetworkObserver localNetworkObserver, IAppNavigator appNavigator,
        Arm64Options arm64Options, VpnSetting setting = VpnSetting.None)
        : base(eventAggregator, analyticsController)
    {
        AutoStart = autoStart;
        AutoConnect = autoConnect;
        Protocols = protocols;
        CleanWeb = cleanWeb;
        QuickConnect = quickConnect;
        KillSwitch = killSwitchViewModel;
        BypasserNavigation = bypasserNavigation;

        _dialogManager = dialogManager;
        _settingsStorage = settingsStorage;
        _networkObserver = networkObserver;
        _restrictedModeState = restrictedModeState;
        _vpnConnectionManager = vpnConnectionManager;
        _restrictionModeManager = restrictionModeManager;
        _localNetworkClient = localNetworkClient;
        VpnSettingOnFocus = setting;
        _ipRotatorObserver = ipRotatorObserver;
        _noBordersObserver = noBordersObserver;
        _localNetworkObserver = localNetworkObserver;
        _appNavigator = appNavigator;
        // IP rotator toggle visibility is fixed here from Arm64Options, and none of the handled
        // events changes it afterwards.
        IsIpRotatorToggleVisible = arm64Options.IsIpRotatorEnabled;

        // AllowConcurrentExecutions keeps each command executable while an earlier run is still
        // awaiting, so a second click starts another run instead of being ignored.
        ToggleIpRotatorCommand = new AsyncRelayCommand(ToggleIpRotator, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ToggleRestrictedModeCommand = new AsyncRelayCommand(ToggleRestrictedMode, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ToggleLocalNetworkCommand = new AsyncRelayCommand(ToggleLocalNetwork, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation("Settings_VpnSettings_Header") };
    }

    public AutoStartViewModel AutoStart { get; }
    public AutoConnectViewModel AutoConnect { get; }
    public CleanWebViewModel CleanWeb { get; }
    public QuickConnectViewModel QuickConnect { get; }
    public BypasserNavigationViewModel BypasserNavigation { get; }
    public SelectedProtocolViewModel Protocols { get; }
    public KillSwitchViewModel KillSwitch { get; }
    public IAsyncRelayCommand ToggleIpRotatorCommand { get; }
    public IAsyncRelayCommand ToggleRestrictedModeCommand { get; }
    public IAsyncRelayCommand ToggleLocalNetworkCommand { get; }

    public bool IsNetworkAvailable
    {
        get => _isNetworkAvailable;
        set => Set(ref _isNetworkAvailable, value);
    }

    public bool IsRestricted { get; private set; }

    public bool IsNoBordersToggleVisible
    {
        get => _isNoBordersToggleVisible;
        private set => Set(ref _isNoBordersToggleVisible, value);
    }

    public bool CanAccessSpeedTest
    {
        get => _canAccessSpeedTest;
        private set => Set(ref _canAccessSpeedTest, value);
    }

    public bool IsIpRotatorToggleVisible
    {
        get => _isIpRotatorToggleVisible;
        private set => Set(ref _isIpRotatorToggleVisible, value);
    }

    public bool? RestrictedModeEnabled
    {
        get => _restrictedModeEnabled;
        private set => Set(ref _restrictedModeEnabled, value);
    }

    public bool IsLanInvisible
    {
        get => _isLanInvisible;
        private set => Set(ref _isLanInvisible, value);
    }

    public bool IsIpRotatorEnabled
    {
        get => _isIpRotatorEnabled;
        private set => Set(ref _isIpRotatorEnabled, value);
    }

    public bool IsInvisibleToLanToggleVisible
    {
        get => _isInvisibleToLanToggleVisible;
        private set => Set(ref _isInvisibleToLanToggleVisible, value);
    }

    public VpnSetting VpnSettingOnFocus
    {
        get => _vpnSettingOnFocus;
        private set => Set(ref _vpnSettingOnFocus, value);
    }

    public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        IsIpRotatorEnabled = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken)
    {
        // The event reports visibility and the property stores its inverse: IsVisible true gives
        // IsLanInvisible false.
        IsLanInvisible = !message.IsVisible;
        return Task.CompletedTask;
    }

    public Task HandleAsync(MaliciousNetworkDetectionSettingsChanged message, CancellationToken cancellationToken)
    {
        IsInvisibleToLanToggleVisible = message.Settings.IsInvisibleToLanToggleVisible;
        return Task.CompletedTask;
    }

    public Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
    {
        IsNetworkAvailable = message.IsAvailable;
        return Task.CompletedTask;
    }

    public Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
    {
        // No-borders status events drive RestrictedModeEnabled; the names differ, but the value is
        // the same.
        RestrictedModeEnabled = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(RestrictedModeStateChanged message, CancellationToken cancellationToken)
    {
        // One event updates both the restricted flag and whether the no-borders toggle is shown.
        IsRestricted = message.State.IsRestricted;
        IsNoBordersToggleVisible = message.State.IsNoBordersEnabledByExperiment;
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        _currentVpnState = message.State;
        // The speed test is reachable only in Connected; any other VPN state disables it.
        CanAccessSpeedTest = _currentVpnState == VpnState.Connected;

        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task ShowSpeedTest()
    {
        await _appNavigator.OpenScreen<SpeedTestViewModel>();
    }

    public async Task Disconnect()
    {
        // The disconnect from this screen is reported with the ManualConnection intent.
        await _vpnConnectionManager.Disconnect(Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent.ManualConnection);
    }

    internal override async Task InitializeAsync()
    {
        // Writes the field rather than the property, so no change notification is raised for the
        // network flag here; the other values below go through their setters.
        _isNetworkAvailable = _networkObserver.IsNetworkAvailable;
        _currentVpnState = _vpnConnectionManager.VpnState;
        CanAccessSpeedTest = _currentVpnState == VpnState.Connected;
        IsRestricted = _restrictedModeState.IsRestricted;
        IsNoBordersToggleVisible = _restrictedModeState.IsNoBordersEnabledByExperiment;
        IsIpRotatorEnabled = _ipRotatorObserver.IsOn;
        RestrictedModeEnabled = _noBordersObserver.IsEnabled;
        IsLanInvisible = !_localNetworkObserver.IsVisible;
        // This is the only awaited read; the values above come synchronously, so they are already
        // set before this storage call completes.
        IsInvisibleToLanToggleVisible = (await _settingsStorage.GetMaliciousNetworkDetectionSettings()).IsInvisibleToLanToggleVisible;
    }

    internal override Task ActivateAsync()
    {
        // The analytics call is not awaited; activation continues through the base class straight
        // away.
        AnalyticsController.TriggerScreenViewEvent("SettingsVpn").Forget();
        return base.ActivateAsync();
    }

    private async Task ToggleRestrictedMode()
    {
        // GetValueOrDefault treats null as false, so a null value takes the enabling branch.
        if (RestrictedModeEnabled.GetValueOrDefault())
        {
            // Turning the mode off needs confirmation. The toggle is first pushed back to on, and
            // only the callback handed to the dialog calls ToggleRestrictionMode(false); if that
            // callback never runs, nothing turns the mode off.
            ResetRestrictedModeToggleTo(true);
            await _dialogManager.Show(DialogIconType.Warning, Texts.OkScreen_HeaderText_NoBordersOff, Texts.OkScreen_DetailsText_NoBordersOff, null,
                Texts.OkScreen_ButtonText_NoBordersOff, null, null, async () => { await _restrictionModeManager.ToggleRestrictionMode(false); },
                null, null, null, "DisableRestrictedMode");
        }
        else
        {
            // Enabling goes straight to the manager with no dialog.
            await _restrictionModeManager.ToggleRestrictionMode(true);
        }
    }

    private async Task ToggleIpRotator()
    {
        // This method only reads the shown flag and never sets it; the toggle goes ahead after the
        // dialog returns either way.
        if (!await _settingsStorage.GetIsIpRotatorInfoShown())
        {
            await _dialogManager.LegacyShowIpRotatorInfo();
        }

        // Saves the inverse of the current property; the property itself changes only when
        // ListenIpRotatorChanged arrives or InitializeAsync runs.
        await _settingsStorage.SaveIsIpRotatorEnabled(!IsIpRotatorEnabled);
        // Published after the save on every toggle, in either direction.
        await PublishMessageSilently(new BetaTestingInvitationTrigger());
    }

    private async Task ToggleLocalNetwork()
    {
        try
        {
            // When the machine is currently invisible, it is made visible; otherwise it is hidden,
            // passing the malicious local network detection setting read fresh from storage.
            if (IsLanInvisible)
            {
                await _localNetworkClient.EnableLocalNetwork(true);
            }
            else
            {
                var settings = await _settingsStorage.GetMaliciousNetworkDetectionSettings();
                await _localNetworkClient.DisableLocalNetwork(false, settings.IsMaliciousLocalNetworkDetectionEnabled, true);
            }
        }
        catch (DomainException e)
        {
            // VpnReconnecting errors are swallowed without a dialog, while any other
            // DomainException shows a warning whose action opens a guide; exceptions of other
            // types are not caught here.
            if (e.DomainType != DomainExceptionTypes.VpnReconnecting)
            {
                await _dialogManager.Show(DialogIconType.Warning, Texts.ErrorScreen_ErrorHeader_ToggleLocalNetworkVisibilityProblem, null, null,
                    Texts.ModalDialogManager_SeeAGuide, null, null,
                    async () => await PublishMessageSilently(new ShowBrowserMessage(LinkType.LanSettingsCouldNotBeChanged)), null, null, null,
                    "VisibilityOnLanToggleFailed");
            }
        }
        finally
        {
            // Runs after success and failure alike, so a bound toggle that flipped on click
            // re-reads IsLanInvisible, which only the visibility event changes.
            NotifyOfPropertyChange(nameof(IsLanInvisible));
        }
    }

    private void ResetRestrictedModeToggleTo(bool isEnabled)
    {
        // Setting null first makes both assignments real changes, so notifications are raised even
        // when the value was already isEnabled, and a bound control that flipped itself returns to
        // isEnabled.
        RestrictedModeEnabled = null;
        RestrictedModeEnabled = isEnabled;
    }
}
