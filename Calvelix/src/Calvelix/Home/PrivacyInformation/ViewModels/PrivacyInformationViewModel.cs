/*
 * Backs a detail screen that explains one privacy aspect (real location, online activity, IP
 * address or rotating IP), chosen once at construction, and offers connect or reconnect actions.
 * On opening it reads dark mode and VPN state, computes button visibilities, fills a title and up
 * to three description lines, and sends a screen-view analytics event. VPN state and pause-state
 * messages both recompute the buttons, but only VPN state changes also rewrite the text. Both
 * actions first navigate back to the VPN router and then act on the connection manager, whose
 * state every check reads live.
 */
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;

using Calvelix.ServiceContracts.PauseVpn;

using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Home.PrivacyInformation.Enums;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Home.ViewModels;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

namespace Calvelix.Home.PrivacyInformation.ViewModels;

public class PrivacyInformationViewModel :
    AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<PauseVpnState>,
    IWithHeader
{
    private readonly SettingsStorage _settingsStorage;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly VpnService _vpnService;
    /// <summary>
    /// Used by both actions to return to the VPN router before doing anything else.
    /// </summary>
    private readonly IAppNavigator _appNavigator;

    private string _screenTitle;
    private string _firstDescriptionLine;
    private string _secondDescriptionLine;
    private string _thirdDescriptionLine;
    private bool _isDarkMode;
    private bool _isConnected;
    private bool _canConnect;
    private bool _canReconnect;

    public PrivacyInformationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        PrivacyInformationScreen privacyInformationScreenType,
        SettingsStorage settingsStorage,
        IVpnConnectionManager vpnConnectionManager,
        IAppNavigator appNavigator,
        VpnService vpnService,
        OnlinePrivacyViewModel onlinePrivacy) : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _vpnConnectionManager = vpnConnectionManager;
        _vpnService = vpnService;
        _appNavigator = appNavigator;

        PrivacyInformationScreenType = privacyInformationScreenType;
        OnlinePrivacy = onlinePrivacy;

        // Header text is picked from the screen type; an unlisted type leaves the header text
        // null.
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = privacyInformationScreenType switch
            {
                PrivacyInformationScreen.RealLocation => GetTranslation("RealLocation"),
                PrivacyInformationScreen.OnlineActivity => GetTranslation("OnlineActivity"),
                PrivacyInformationScreen.IpAddress => GetTranslation("IpAddress_YourIp"),
                PrivacyInformationScreen.RotatingIp => GetTranslation("IpRotator_Title"),
                _ => null
            }
        };
    }

    public PrivacyInformationScreen PrivacyInformationScreenType { get; }

    public OnlinePrivacyViewModel OnlinePrivacy { get; }

    public string ScreenTitle
    {
        get => _screenTitle;
        set => Set(ref _screenTitle, value);
    }

    public string FirstDescriptionLine
    {
        get => _firstDescriptionLine;
        set => Set(ref _firstDescriptionLine, value);
    }

    public string SecondDescriptionLine
    {
        get => _secondDescriptionLine;
        set => Set(ref _secondDescriptionLine, value);
    }

    public string ThirdDescriptionLine
    {
        get => _thirdDescriptionLine;
        set => Set(ref _thirdDescriptionLine, value);
    }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    public bool IsConnected
    {
        get => _isConnected;
        set => Set(ref _isConnected, value);
    }

    public bool CanConnect
    {
        get => _canConnect;
        set => Set(ref _canConnect, value);
    }

    public bool CanReconnect
    {
        get => _canReconnect;
        set => Set(ref _canReconnect, value);
    }

    /// <summary>
    /// Read live from the connection manager on each access, so checks made after an await see the
    /// state at that moment.
    /// </summary>
    private VpnState VpnState => _vpnConnectionManager.VpnState;

    /// <summary>
    /// Pause changes alter only button availability, so the text is left as it is.
    /// </summary>
    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        SetVisibilities();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Rewrites the text as well, because every description except the rotating-IP one depends on
    /// whether the VPN is connected.
    /// </summary>
    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        SetVisibilities();
        IsConnected = CheckIfConnected();
        RefreshScreenContent();
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Navigates away first, then quick-connects only from the Disconnected state. The analytics
    /// event is sent after QuickConnect completes. The rotating-IP screen has no case in that
    /// mapping, so it sends no event.
    /// </summary>
    public async Task Connect()
    {
        await GoBackToMainScreen();

        if (VpnState == VpnState.Disconnected)
        {
            await _vpnService.QuickConnect(ConnectionChangeIntent.QuickConnect);
            MapQuickConnectEvents();
        }
    }

    /// <summary>
    /// Only acts when the manager reports Paused; otherwise the navigation is its only effect.
    /// </summary>
    public async Task Reconnect()
    {
        await GoBackToMainScreen();

        if (_vpnConnectionManager.PauseVpnState == PauseStates.Paused)
        {
            await _vpnConnectionManager.DisablePauseAsync();
        }
    }

    public async Task GoBackToMainScreen() =>
        await _appNavigator.GoToRouter(RouterType.Vpn);

    /// <summary>
    /// OnlinePrivacy is opened before this screen's own state is computed, and the screen-view
    /// event is sent last, after the text is in place.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await OnlinePrivacy.ScreenOpened();
        IsConnected = CheckIfConnected();
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
        SetVisibilities();
        RefreshScreenContent();
        MapScreenViewEvents();
    }

    private bool CheckIfConnected() =>
        VpnState == VpnState.Connected;

    private void RefreshScreenContent()
    {
        switch (PrivacyInformationScreenType)
        {
            case PrivacyInformationScreen.IpAddress:
                SetIpAddressFields();
                break;
            case PrivacyInformationScreen.OnlineActivity:
                SetOnlineActivityFields();
                break;
            case PrivacyInformationScreen.RealLocation:
                SetRealLocationFields();
                break;
            case PrivacyInformationScreen.RotatingIp:
                SetRotatingIpFields();
                break;
        }
    }

    /// <summary>
    /// Only VpnState.Connected selects the protected text; every other state value falls to the
    /// exposed branch with three lines.
    /// </summary>
    private void SetIpAddressFields()
    {
        if (VpnState == VpnState.Connected)
        {
            SetTextFields(
                title: Texts.IpAddressView_PrivacyProtected,
                firstLine: Texts.IpAddress_IpIsHidden);
        }
        else
        {
            SetTextFields(
                title: Texts.IPAddress_Exposed,
                firstLine: Texts.IpAddress_IpIsVisible,
                secondLine: Texts.IPAddress_Connect,
                thirdLine: Texts.IpAddress_TurnOnPeriodically);
        }
    }

    /// <summary>
    /// The not-connected online activity text has two lines, so the third line is cleared by the
    /// null default in SetTextFields.
    /// </summary>
    private void SetOnlineActivityFields()
    {
        if (VpnState == VpnState.Connected)
        {
            SetTextFields(
                title: Texts.OnlineActivity_Encrypted,
                firstLine: Texts.OnlineActivity_EncryptedPrivateSecure);
        }
        else
        {
            SetTextFields(
                title: Texts.OnlineActivity_NotEncrypted,
                firstLine: Texts.OnlineActivity_WhatYouAreDoingIsSeen,
                secondLine: Texts.OnlineActivity_VPNPrivateAndSecure);
        }
    }

    private void SetRealLocationFields()
    {
        if (VpnState == VpnState.Connected)
        {
            SetTextFields(
                title: Texts.RealLocation_Hidden,
                firstLine: Texts.RealLocation_LocationCantBeSeen);
        }
        else
        {
            SetTextFields(
                title: Texts.RealLocation_LocationVisible,
                firstLine: Texts.RealLocation_LocationCanBeSeen,
                secondLine: Texts.RealLocation_NewIpAndLocation);
        }
    }

    /// <summary>
    /// Rotating IP text ignores the VPN state, so it stays the same across state changes.
    /// </summary>
    private void SetRotatingIpFields()
    {
        SetTextFields(
            title: Texts.IpRotator_RotatingIPTurnedOn,
            firstLine: Texts.RotatingIp_ConnectionSecure,
            secondLine: Texts.RotatingIp_ChangesUnavailableWillInform,
            thirdLine: Texts.RotatingIp_FeatureWontWork);
    }

    /// <summary>
    /// Lines not passed default to null. Switching from a three-line exposed text to a one-line
    /// connected text therefore clears the second and third lines rather than leaving stale ones.
    /// </summary>
    private void SetTextFields(string title = null, string firstLine = null, string secondLine = null, string thirdLine = null)
    {
        ScreenTitle = title;
        FirstDescriptionLine = firstLine;
        SecondDescriptionLine = secondLine;
        ThirdDescriptionLine = thirdLine;
    }

    /// <summary>
    /// CanReconnect depends only on the pause state. CanConnect needs a Disconnected state together
    /// with IsPauseVpnDisabled. Both can be false, for example while Connected and not paused.
    /// IsConnected is set here as well, with the same rule as CheckIfConnected.
    /// </summary>
    private void SetVisibilities()
    {
        CanReconnect = _vpnConnectionManager.PauseVpnState == PauseStates.Paused;
        CanConnect = _vpnConnectionManager.VpnState == VpnState.Disconnected
                     && _vpnConnectionManager.IsPauseVpnDisabled();
        IsConnected = _vpnConnectionManager.VpnState == VpnState.Connected;
    }

    /// <summary>
    /// Takes only the screen type; the remaining constructor arguments are not part of this
    /// signature.
    /// </summary>
    public delegate PrivacyInformationViewModel Factory(PrivacyInformationScreen privacyInformationScreenType);

    /// <summary>
    /// Each screen type sends its own screen-view action name, and an unlisted type sends nothing.
    /// </summary>
    private void MapScreenViewEvents()
    {
        switch (PrivacyInformationScreenType)
        {
            case PrivacyInformationScreen.RealLocation:
                SendScreenViewEvent("HomeScreenYourRealLocation");
                break;
            case PrivacyInformationScreen.OnlineActivity:
                SendScreenViewEvent("HomeScreenOnlineActivity");
                break;
            case PrivacyInformationScreen.IpAddress:
                SendScreenViewEvent("HomeScreenYourIpAddress");
                break;
            case PrivacyInformationScreen.RotatingIp:
                SendScreenViewEvent("HomeScreenRotatingIP");
                break;
        }
    }

    private void MapQuickConnectEvents()
    {
        switch (PrivacyInformationScreenType)
        {
            case PrivacyInformationScreen.RealLocation:
                SendButtonClickEvent("HomeScreenQuickConnect", "YourRealLocation");
                break;
            case PrivacyInformationScreen.OnlineActivity:
                SendButtonClickEvent("HomeScreenQuickConnect", "OnlineActivity");
                break;
            case PrivacyInformationScreen.IpAddress:
                SendButtonClickEvent("HomeScreenQuickConnect", "YourIpAddress");
                break;
        }
    }

    /// <summary>
    /// The analytics task is handed to Forget instead of being awaited, so screen logic does not
    /// wait on it.
    /// </summary>
    private void SendScreenViewEvent(string action)
        => AnalyticsController.TriggerScreenViewEvent(action).Forget();

    private void SendButtonClickEvent(string action, string label)
        => AnalyticsController.TriggerButtonClickEvent(action, label).Forget();
}
