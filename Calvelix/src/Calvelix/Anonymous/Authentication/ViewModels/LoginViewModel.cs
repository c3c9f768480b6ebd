/*
 * Runs the sign-in screen for users who are not logged in: external sign-in through three
 * providers, login with a code, credential login, manual connection and signup, plus dark mode,
 * server incident and kill switch state. External sign-in goes through LoginExternal, which checks
 * the network, hands the chosen ExternalLogin to _activeExternalLogin, fetches tokens and logs in.
 * On a DomainException it passes control to HandleLoginError, which shows a dialog or publishes a
 * follow-up screen message. Each navigation method cancels the active external login before
 * opening its screen, and login with a code does so before fetching a code. State arrives from
 * aggregator messages, the hub connector's ConnectionStatusChanged event and InitializeAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using NLog;
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Anonymous.Authentication.Models;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Application.ServerIncident;
using Calvelix.Application.ServerIncident.Events;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.LoginWithCode;
using Calvelix.Domain.Network;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Features.ManualConnect.ViewModels;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.ExternalAuthentication.Strategies;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.LoginWithCode.Messages;
using Calvelix.Payment.Messages;
using Calvelix.Utilities;
using Calvelix.Utilities.Browsing;
using Calvelix.Utilities.Reactive;
using Calvelix.Vpn.ServiceRestart.Notifiers;

namespace Calvelix.Anonymous.Authentication.ViewModels;

/// <summary>
/// Each of the three message handlers only updates a bound property or clears validation errors,
/// and none of them awaits anything.
/// </summary>
public class LoginViewModel : ValidationScreen, IHandle<DarkModeChanged>, IHandle<UserLoggedOut>, IHandle<ServerIncidentStatusChanged>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly ILegacyDialogManager _dialogManager;
    private readonly IServiceRestartNotifier _serviceRestartNotifier;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ILoginWithCode _loginWithCode;
    private readonly IRestrictionModeManager _restrictionModeManager;
    private readonly SettingsStorage _settingsStorage;
    private readonly INetworkObserver _networkObserver;
    private readonly IBrowser _browser;
    private readonly IKillSwitchClient _killSwitchClient;
    private readonly IServerIncidentInfoProvider _serverIncidentInfoProvider;
    private readonly IAppNavigator _appNavigator;

    /// <summary>
    /// Holds the external login in progress. LoginExternal registers it through ResetActive, and
    /// CancelActiveLogin cancels it through CancelActive, so both must use this one instance.
    /// </summary>
    private readonly ActiveExternalLogin _activeExternalLogin = new();

    /// <summary>
    /// Guard flag checked together with IsBusy in ShowLoginWithCodeDisplay. The finally block of
    /// LoginExternal clears both flags.
    /// </summary>
    private bool _isLoginWithCodeBusy;
    private bool _isDarkMode;
    /// <summary>
    /// Raw flag set from the incident text. The exposed property also hides the banner while the
    /// kill switch is on.
    /// </summary>
    private bool _isServerIncidentMessageVisible;
    private bool _isBusy;
    private bool _isKillSwitchEnabled;
    private string _serverIncidentStatus;

    public LoginViewModel(
        IUserManager userManager,
        SettingsStorage settingsStorage,
        ILegacyDialogManager dialogManager,
        IServiceRestartNotifier serviceRestartNotifier,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IRestrictionModeManager restrictionModeManager,
        IVpnConnectionManager vpnConnectionManager,
        ILoginWithCode loginWithCode,
        INetworkObserver networkObserver,
        IBrowser browser,
        IKillSwitchClient killSwitchClient,
        IServerIncidentInfoProvider serverIncidentInfoProvider,
        IExternalAuthenticationClient externalAuthenticationClient,
        IVpnHubConnector calvelixConnector,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _dialogManager = dialogManager;
        _serviceRestartNotifier = serviceRestartNotifier;
        _restrictionModeManager = restrictionModeManager;
        _vpnConnectionManager = vpnConnectionManager;
        _loginWithCode = loginWithCode;
        _networkObserver = networkObserver;
        _browser = browser;
        _killSwitchClient = killSwitchClient;
        _serverIncidentInfoProvider = serverIncidentInfoProvider;
        _appNavigator = appNavigator;

        // Refreshes the kill switch flag whenever the connector reports a status change. The
        // handler casts the sender to VpnHubConnector.
        calvelixConnector.ConnectionStatusChanged += VpnServiceAvailabilityChanged;

        // Each provider gets its own ExternalLogin that wraps a provider-specific strategy. All
        // three share the same external authentication client and user manager, and the string is
        // the provider label.
        MicrosoftExternalLogin = new ExternalLogin(
            new ServiceMicrosoftAuthenticationStrategy(externalAuthenticationClient),
            userManager,
            "Microsoft");

        GoogleExternalLogin = new ExternalLogin(
            new ServiceGoogleAuthenticationStrategy(externalAuthenticationClient),
            userManager,
            "Google");

        AppleExternalLogin = new ExternalLogin(
            new ServiceAppleAuthenticationStrategy(externalAuthenticationClient),
            userManager,
            "Apple");

        // AllowConcurrentExecutions keeps the command executable while an earlier run is still
        // awaiting, so a second click starts another run instead of being blocked.
        DisableKillSwitchCommand = new AsyncRelayCommand(DisableKillSwitch, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        OpenUpdatePageCommand = new AsyncRelayCommand(OpenUpdatePage, AsyncRelayCommandOptions.AllowConcurrentExecutions);
    }

    public ExternalLogin MicrosoftExternalLogin { get; }

    public ExternalLogin GoogleExternalLogin { get; }

    public ExternalLogin AppleExternalLogin { get; }

    public IAsyncRelayCommand DisableKillSwitchCommand { get; }

    public IAsyncRelayCommand OpenUpdatePageCommand { get; }

    public string ServerIncidentStatus
    {
        get => _serverIncidentStatus;
        set
        {
            Set(ref _serverIncidentStatus, value);
            // Visibility comes from the text, so null, empty or whitespace-only text such as "  "
            // hides the banner and any other text shows it.
            IsServerIncidentMessageVisible = !string.IsNullOrWhiteSpace(value);
        }
    }

    public bool IsKillSwitchEnabled
    {
        get => _isKillSwitchEnabled;
        set
        {
            Set(ref _isKillSwitchEnabled, value);
            // The getter of IsServerIncidentMessageVisible reads this flag, so its change is
            // raised here as well. Without it, bound views would keep the old banner visibility.
            NotifyOfPropertyChange(() => IsServerIncidentMessageVisible);
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public bool IsServerIncidentMessageVisible
    {
        // Example: with incident text set and the kill switch on, this returns false. It turns
        // true again when DisableKillSwitch clears the flag.
        get => _isServerIncidentMessageVisible && !IsKillSwitchEnabled;
        set => Set(ref _isServerIncidentMessageVisible, value);
    }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    public bool IsLoginWithCodeBusy
    {
        get => _isLoginWithCodeBusy;
        set => Set(ref _isLoginWithCodeBusy, value);
    }

    /// <summary>
    /// Read straight from the connection manager on every access. This class raises no change
    /// notification for it.
    /// </summary>
    public VpnState VpnState => _vpnConnectionManager.VpnState;

    public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
    {
        IsDarkMode = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(ServerIncidentStatusChanged message, CancellationToken cancellationToken)
    {
        ServerIncidentStatus = message.StatusMessage;
        return Task.CompletedTask;
    }

    public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        ClearErrors();
        return Task.CompletedTask;
    }

    public async Task OpenUpdatePage()
    {
        // Opens a fixed download page through the browser abstraction.
        await _browser.ShowLink("https://vpnapp.example/download/windows");
    }

    public async Task DisableKillSwitch()
    {
        await _killSwitchClient.DisableKillSwitch();
        // The flag is cleared only after the client call completes. If the call throws, the flag
        // stays true and the exception goes to the command.
        IsKillSwitchEnabled = false;
    }

    public async Task ShowManualConnection()
    {
        // Cancels any pending external login so it cannot finish after the user has moved to the
        // manual connection screen.
        await CancelActiveLogin();
        await _appNavigator.OpenScreen<ManualConnectionFormViewModel>();
    }

    public async Task ShowLoginWithCredentials()
    {
        await CancelActiveLogin();
        await _appNavigator.OpenScreen<LoginWithCredentialsViewModel>();
    }

    public async Task ShowLoginWithCodeDisplay()
    {
        // Reentrancy guard: a click while a code fetch or another login is busy is ignored.
        if (IsLoginWithCodeBusy || IsBusy)
        {
            return;
        }

        await CancelActiveLogin();
        IsLoginWithCodeBusy = true;
        // A true result publishes the message that shows the code display, and a false one shows
        // the API-unreachable dialog. Both record an analytics event without awaiting it.
        if (await _loginWithCode.TryFetchLoginCode())
        {
            await PublishMessageSilently(new ShowLoginCodeDisplayMessage());
            AnalyticsController.TriggerEvent("Login", "LogInWithCode", "CodeGenerated").Forget();
        }
        else
        {
            await ShowApiUnreachableDialog();
            AnalyticsController.TriggerEvent(
                "Login",
                "LogInWithCode",
                "CodeGenerationFailed").Forget();
        }

        // Reached after either branch, so the guard is released whether the code fetch succeeded
        // or failed.
        IsLoginWithCodeBusy = false;
    }

    public async Task LoginWithGoogle()
    {
        // Each provider method records the button click first and then runs the shared
        // LoginExternal flow with its own ExternalLogin.
        AnalyticsController.TriggerEvent("ButtonClick", "LoginWithExternalAuth", "Google").Forget();
        await LoginExternal(GoogleExternalLogin, "Google");
    }

    public async Task LoginWithMicrosoft()
    {
        AnalyticsController.TriggerEvent("ButtonClick", "LoginWithExternalAuth", "Microsoft").Forget();
        await LoginExternal(MicrosoftExternalLogin, "Microsoft");
    }

    public async Task LoginWithApple()
    {
        AnalyticsController.TriggerEvent("ButtonClick", "LoginWithExternalAuth", "Apple").Forget();
        await LoginExternal(AppleExternalLogin, "Apple");
    }

    public async Task Signup()
    {
        // Publishes ShowOrderPageMessage(false) through the shared AppScreen helper, passing this
        // screen, the analytics controller and an empty string.
        await AppScreen.PublishMessage(EventAggregator, AnalyticsController, this, new ShowOrderPageMessage(false), string.Empty);
    }

    internal override async Task InitializeAsync()
    {
        // Reads the current values so the screen is correct before any DarkModeChanged or
        // ServerIncidentStatusChanged message arrives.
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
        ServerIncidentStatus = _serverIncidentInfoProvider.StatusMessage;
    }

    /// <summary>
    /// Maps the exception's DomainType to a response. Account-not-created and 2FA publish a
    /// follow-up screen message, while the other known types show a dialog. When called without
    /// arguments, externalLogin is null and provider is empty, which only shows up in log text.
    /// </summary>
    private async Task HandleLoginError(DomainException e, ExternalLogin externalLogin = null, string provider = "")
    {
        switch (e.DomainType)
        {
            case DomainExceptionTypes.CreateAccountUserNotFound:
                _logger.Info($"External login with '{provider}' failed. Account not created.");
                await AnalyticsController.TriggerScreenViewEvent("LoginWithExternalAuthCreateNewAccount", provider);
                // The first two AdditionalArgs entries are passed as strings, together with the
                // ExternalLogin, into the register-account message.
                await PublishMessageSilently(new ShowRegisterAccountScreen(e.AdditionalArgs[0].ToString(), e.AdditionalArgs[1].ToString(), externalLogin));
                break;
            case DomainExceptionTypes.TwoFactorAuthenticationRequired:
                _logger.Info($"2FA verification for external login with '{provider}' needed");
                await PublishMessageSilently(new ShowTwoFactorAuthenticationScreen(e.AdditionalArgs[0].ToString(), e.AdditionalArgs[1].ToString()));
                break;
            case DomainExceptionTypes.ApiTooManyRequests:
                _logger.Error(e, $"External login with '{provider}' failed. Too many attempts");
                await _dialogManager.LegacyShowTooManyAttemptsDiagnosticsCollection();
                break;
            case DomainExceptionTypes.UserNotFound:
                _logger.Error(e, $"External login with '{provider}' failed. User not found");
                await ShowUserNotFoundDialog();
                break;
            case DomainExceptionTypes.ServiceUnavailable:
                _logger.Error(e, $"External login with '{provider}' failed. Service unavailable");
                await _serviceRestartNotifier.ShowServiceRestartDialog(
                    Texts.Login_RestartBackgroundService_MainText,
                    Texts.Login_RestartBackgroundService_Description);
                break;
            // Any type not listed above shows the API-unreachable dialog and then checks
            // restriction mode, which is the same path as a non-domain failure in LoginExternal.
            default:
                _logger.Error(e, $"External login with '{provider}' failed");
                await ShowApiUnreachableDialog();
                await _restrictionModeManager.CheckRestrictionMode();
                break;
        }
    }

    private async void VpnServiceAvailabilityChanged(object sender, bool _)
    {
        // The kill switch state is fetched only when the sender reports connected, and a
        // disconnect leaves the current flag unchanged.
        if (((VpnHubConnector)sender).IsConnected())
        {
            var fetchStateResult = await _killSwitchClient.IsInternetKillEnabledAsync();
            // Stores the result's ValueOrDefault, so the flag follows the service each time the
            // connection comes up.
            IsKillSwitchEnabled = fetchStateResult.ValueOrDefault;
        }
    }

    private async Task ShowUserNotFoundDialog()
    {
        await _dialogManager.Show(
            DialogIconType.Warning,
            Texts.UserNotFound_TitleText,
            Texts.UserNotFound_Description,
            primaryActionText: Texts.UserNotFound_ButtonText,
            primaryAction: () => TryCloseAsync(),
            analyticsName: "UserNotFound");
    }

    private async Task ShowApiUnreachableDialog()
    {
        // The arguments are positional: two lambdas publish browser messages for the contact-us
        // link and the guide link, in the same order as the ContactSupport and SeeAGuide texts.
        // The final string names the dialog for analytics.
        await _dialogManager.Show(
            DialogIconType.Warning,
            Texts.CantReachAPI_ModalTitle_Text,
            Texts.CantReachAPI_ModalDescription_Text,
            null,
            Texts.ContactSupport,
            null,
            Texts.ModalDialogManager_SeeAGuide,
            async () =>
            {
                await PublishMessageSilently(
                    new ShowBrowserMessage(
                        LinkType.ContactUs,
                        false,
                        false,
                        false,
                        string.Empty,
                        BrowserMessageSource.Undefined));
            },
            null,
            async () =>
            {
                await PublishMessageSilently(
                    new ShowBrowserMessage(
                        LinkType.ApiUnreachableGuide,
                        false,
                        false,
                        false,
                        string.Empty,
                        BrowserMessageSource.Undefined));
            },
            null,
            "UnreachableApi");
    }

    private async Task LoginExternal(ExternalLogin externalLogin, string provider)
    {
        try
        {
            // The network is checked before _activeExternalLogin is touched, so going offline does
            // not replace the login already registered there.
            if (!_networkObserver.IsNetworkAvailable)
            {
                _logger.Info($"Cannot login with '{provider}'. Network not available");
                await ShowApiUnreachableDialog();
                return;
            }

            // The login is registered before tokens are requested, so CancelActiveLogin can reach
            // it while GetTokens is still waiting.
            await _activeExternalLogin.ResetActive(externalLogin);
            await externalLogin.GetTokens();

            // Brings the app window forward after token retrieval and before the account login.
            // Both failure paths that show UI do the same.
            AppSingleInstance.FireBringToFront();
            await externalLogin.LoginUserWithTokens();

            // Success is recorded with 200. Domain failures use ConvertDomainExceptionToId, and
            // other failures use 0.
            AnalyticsController.TriggerEvent("ButtonClick", "LoginWithExternalAuth", provider, 200).Forget();
        }
        catch (DomainException e)
        {
            AppSingleInstance.FireBringToFront();

            AnalyticsController
                .TriggerEvent("ButtonClick", "LoginWithExternalAuth", provider, ConvertDomainExceptionToId(e.DomainType))
                .Forget();
            await HandleLoginError(e, externalLogin, provider);
        }
        catch (OperationCanceledException)
        {
            _logger.Info($"External login with '{provider}' cancelled");
        }
        catch (Exception e)
        {
            _logger.Error(e, $"External login with '{provider}' failed");
            AppSingleInstance.FireBringToFront();
            await ShowApiUnreachableDialog();

            await _restrictionModeManager.CheckRestrictionMode();
            // Unlike the other analytics calls in this method, this one is awaited.
            await AnalyticsController.TriggerEvent("ButtonClick", "LoginWithExternalAuth", provider, 0);
        }
        finally
        {
            // Runs on every outcome, including the offline early return, so both busy flags are
            // cleared after any external login attempt.
            IsLoginWithCodeBusy = false;
            IsBusy = false;
        }
    }

    private async Task CancelActiveLogin()
    {
        await _activeExternalLogin.CancelActive();
    }

    /// <summary>
    /// Turns a domain failure into a status-like number for analytics. Example: UserNotFound gives
    /// 404. Unlisted types such as ServiceUnavailable give 0, the same number a non-domain failure
    /// records.
    /// </summary>
    private static int ConvertDomainExceptionToId(DomainExceptionTypes type)
    {
        return type switch
        {
            DomainExceptionTypes.TwoFactorAuthenticationRequired => 423,
            DomainExceptionTypes.UserNotFound => 404,
            DomainExceptionTypes.UnexpectedResponse => 424,
            DomainExceptionTypes.Conflict => 409,
            DomainExceptionTypes.BadRequest => 400,
            _ => 0
        };
    }
}
