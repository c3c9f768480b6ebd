/*
 * Runs the credentials login screen: it trims and validates the entered email and password, calls
 * the user manager, and turns either the returned result or a thrown DomainException into one UI
 * reaction. That reaction is the two-factor screen, a too-many-attempts dialog, a service restart
 * dialog, an unreachable-API dialog, or wrong-credentials field errors. A brute-force protection
 * service is read at construction and again on each of its status events; while it is active, the
 * login button is disabled and shows a countdown text. Each wrong-credentials outcome is reported
 * to that service, which can switch the screen straight into the too-many-attempts state. The
 * server incident banner comes from the provider at initialization and from incident events after
 * that.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using FluentResults;
using Calvelix.Anonymous.Authentication.Events;
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Anonymous.Authentication.Services;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Application.ServerIncident;
using Calvelix.Application.ServerIncident.Events;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Analytics;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Dialogs;
using Calvelix.Domain;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Features.Authentication.Errors;
using Calvelix.Utilities;
using Calvelix.Utilities.Validators;
using Calvelix.Vpn.ServiceRestart.Notifiers;
using Calvelix.API.Errors;
using Calvelix.Communication.Internal.Client.Exceptions;

namespace Calvelix.Anonymous.Authentication.ViewModels;

public class LoginWithCredentialsViewModel : ValidationScreen,
    IHandle<ServerIncidentStatusChanged>,
    IHandle<UserLoggedIn>, IWithHeader
{
    private readonly IUserManager _userManager;
    private readonly ISettingsStorage _settingsStorage;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IServiceRestartNotifier _serviceRestartNotifier;
    private readonly IRestrictionModeManager _restrictionModeManager;
    private readonly IServerIncidentInfoProvider _serverIncidentInfoProvider;
    private readonly ILoginBruteForceProtectionService _bruteForceProtectionService;
    private readonly IDialogNotifier _dialogNotifier;
    private bool _isServerMessageVisible;
    private bool _isLoginErrorMessageVisible;
    private bool _isLoginGuideVisible;
    private bool _isDarkMode;
    private bool _isBusy;
    private bool _isLoginButtonEnabled;
    private string _loginButtonText = null!;
    private string _username = null!;
    private string _password = null!;
    private string _serverIncidentStatus = null!;
    private string _loginError = null!;

    public LoginWithCredentialsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IUserManager userManager,
        ISettingsStorage settingsStorage,
        ILegacyDialogManager dialogManager,
        IServiceRestartNotifier serviceRestartNotifier,
        IRestrictionModeManager restrictionModeManager,
        IServerIncidentInfoProvider serverIncidentInfoProvider,
        ILoginBruteForceProtectionService bruteForceProtectionService,
        IDialogNotifier dialogNotifier)
        : base(eventAggregator, analyticsController)
    {
        _userManager = userManager;
        _settingsStorage = settingsStorage;
        _dialogManager = dialogManager;
        _serviceRestartNotifier = serviceRestartNotifier;
        _restrictionModeManager = restrictionModeManager;
        _serverIncidentInfoProvider = serverIncidentInfoProvider;
        _dialogNotifier = dialogNotifier;
        _bruteForceProtectionService = bruteForceProtectionService;
        // The handler is subscribed first and the current status is then applied, so the button
        // state and error banner are correct before any status event arrives.
        _bruteForceProtectionService.ProtectionStatusChange += OnBruteForceProtectionStatusChanged;
        SetBruteForceProtection(_bruteForceProtectionService.Status);

        // Concurrent executions are allowed, so every click publishes its own browser message even
        // while an earlier one is still pending.
        ShowLoginGuideCommand = new AsyncRelayCommand(ShowLoginGuide, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("LoginScreen_ButtonText_LogIn")
        };
    }

    public IAsyncRelayCommand ShowLoginGuideCommand { get; }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    public string Username
    {
        get => _username;
        set => Set(ref _username, value);
    }

    public string Password
    {
        get => _password;
        set => Set(ref _password, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public bool IsLoginButtonEnabled
    {
        get => _isLoginButtonEnabled;
        set => Set(ref _isLoginButtonEnabled, value);
    }

    public string LoginButtonText
    {
        get => _loginButtonText;
        set => Set(ref _loginButtonText, value);
    }

    public string ServerIncidentStatus
    {
        get => _serverIncidentStatus;
        set
        {
            Set(ref _serverIncidentStatus, value);
            // Banner visibility follows the text: null, empty or whitespace-only text hides the
            // server message.
            IsServerMessageVisible = !string.IsNullOrWhiteSpace(value);
        }
    }

    public bool IsServerMessageVisible
    {
        get => _isServerMessageVisible;
        set => Set(ref _isServerMessageVisible, value);
    }

    public bool IsLoginErrorMessageVisible
    {
        get => _isLoginErrorMessageVisible;
        set => Set(ref _isLoginErrorMessageVisible, value);
    }

    public bool IsLoginGuideVisible
    {
        get => _isLoginGuideVisible;
        set => Set(ref _isLoginGuideVisible, value);
    }
    
    public string LoginError
    {
        get => _loginError;
        set => Set(ref _loginError, value); 
    }

    public Task HandleAsync(ServerIncidentStatusChanged message, CancellationToken cancellationToken)
    {
        // Replaces the banner text with the event's message; an empty message hides the banner
        // through the ServerIncidentStatus setter.
        ServerIncidentStatus = message.StatusMessage;
        return Task.CompletedTask;
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // After a login event the typed password is cleared and the error banner is hidden, while
        // the username is kept.
        Password = string.Empty;
        IsLoginErrorMessageVisible = false;
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    private void OnBruteForceProtectionStatusChanged(object? _, ProtectionStatus status)
    {
        SetBruteForceProtection(status);
    }
    
    /// <summary>
    /// Brings the button and the error state in line with a protection status. The inactive branch
    /// only hides the banner; field errors added earlier stay until the next ClearErrors call.
    /// </summary>
    private void SetBruteForceProtection(ProtectionStatus status)
    {
        if (status.IsProtectionActivated)
        {
            ShowTooManyRequestsError();
            IsLoginButtonEnabled = false;
            SetDisabledLoginButtonText(status.SecondsLeft);
        }
        else
        {
            HideTooManyRequestsError();
            IsLoginButtonEnabled = true;
            LoginButtonText = Texts.LoginScreen_ButtonText_LogIn;
        }
    }

    private void SetDisabledLoginButtonText(double secondsLeft)
    {
        // The number is formatted with the invariant culture, so a fractional value such as 12.5
        // uses a dot separator in every locale.
        LoginButtonText = string.Format(CultureInfo.InvariantCulture, Texts.LoginScreen_DisabledButtonText_TryAgainInSeconds, secondsLeft);
    }
    
    public async Task ShowLoginGuide()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.FixLoginIssuesGuide));
    }

    public async Task Login()
    {
        // IsBusy acts as a re-entrancy guard, so a second Login call made while one is running
        // returns at once.
        if (IsBusy)
        {
            return;
        }

        IsBusy = true;

        try
        {
            // Trimming happens before validation, so surrounding spaces do not make the email
            // check fail; a null username stays null and is caught by the required-field check.
            Username = Username?.Trim();
            var userInputIsValid = ValidateInput();

            // Analytics is fired without awaiting, carrying whatever MainError holds after
            // validation, and it runs for both valid and invalid input.
            TaskExtension.Forget(AnalyticsController.TriggerEvent("Login", "Login", MainError));

            if (!userInputIsValid)
            {
                IsBusy = false;
                return;
            }

            // The backing fields hold the same values as Username and Password, including the
            // trimmed username.
            var loginCredentials = new LoginCredentials(_username, _password);
            var result = await _userManager.Login(loginCredentials);

            await ValidateLoginResult(result);
        }
        catch (DomainException e)
        {
            // Only DomainException is handled here. Failures reported through the Result instead
            // go through ValidateLoginResult.
            await HandleLoginError(e);
            TaskExtension.Forget(AnalyticsController.TriggerEvent("Login", "Exception", new LocalizedString(e).ToString()));
            IsBusy = false;
        } 
    }

    public async Task ShowForgotPassword()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.ForgotPassword));
    }

    private async Task ValidateLoginResult(Result result)
    {
        // Earlier field errors and the error code are cleared before the outcome is evaluated, so
        // only the error for this attempt is shown.
        ClearErrors();
        LoginError = string.Empty;

        TaskExtension.Forget(AnalyticsController.TriggerEvent("Login", result.IsSuccess ? "Success" : "Fail"));

        if (result.IsSuccess)
        {
            return;
        }

        // Only the first error decides the reaction; the checks below run in order and the first
        // matching type wins.
        var firstError = result.Errors.FirstOrDefault();

        if (firstError is Calvelix.Infrastructure.Features.Authentication.Errors.TwoFactorAuthRequiredError twoFactorAuthRequired)
        {
            await PublishMessageSilently(new ShowTwoFactorAuthenticationScreen(twoFactorAuthRequired.AccessToken, twoFactorAuthRequired.RenewToken));  
        }
        else if (firstError is TooManyRequestsError)
        {
            await _dialogManager.LegacyShowTooManyAttemptsDiagnosticsCollection();
        }
        else if (firstError is ExceptionalError { Exception: ServiceUnavailableException })
        {
            await _serviceRestartNotifier.ShowServiceRestartDialog(
                Texts.Login_RestartBackgroundService_MainText,
                Texts.Login_RestartBackgroundService_Description);
        }
        else if (firstError is NetworkUnreachableError)
        {
            await ShowApiUnreachableDialog();
        }
        else
        {
            // Any other first error, including an unrecognized type, is treated as wrong
            // credentials and counts as a failed attempt.
            SetWrongCredentialsErrorMessage();
        }

        IsBusy = false;
    }

    internal override async Task InitializeAsync()
    {
        // Dark mode and the current incident message are loaded here, so the banner is correct
        // before any ServerIncidentStatusChanged event arrives.
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
        ServerIncidentStatus = _serverIncidentInfoProvider.StatusMessage;
    }


    /// <summary>
    /// Returns true only when both fields are filled and the username passes the email check. A
    /// username that is not an email is reported as wrong credentials, so it also counts toward
    /// brute-force protection.
    /// </summary>
    private bool ValidateInput()
    {
        // Clears errors and hides both the error banner and the guide, so messages from a previous
        // attempt do not survive a new one.
        ClearErrors();
        IsLoginErrorMessageVisible = false;
        IsLoginGuideVisible = false;

        ValidateUserNameAndPasswordSet();

        // The email format is checked only when both required fields passed.
        if (HasErrors)
        {
            return false;
        }

        if (EmailValidator.IsValidEmail(Username))
        {
            return true;
        }

        // If validation fails due to improper email address
        SetWrongCredentialsErrorMessage();

        return false;
    }

    private void ValidateUserNameAndPasswordSet()
    {
        // The two checks are independent: if both fields are empty, each field gets its own error,
        // and LoginError ends up as the same code either way.
        if (string.IsNullOrEmpty(Username))
        {
            AddError(nameof(Username), Texts.Generic_ValidateEmail_EmailRequired, Texts.LoginScreen_Validate_EmailAndPasswordAreRequired);
            IsLoginErrorMessageVisible = true;
            LoginError = "emailAndPasswordRequired";
        }

        if (string.IsNullOrEmpty(Password))
        {
            AddError(nameof(Password), Texts.LoginScreen_Validate_PasswordRequired, Texts.LoginScreen_Validate_EmailAndPasswordAreRequired);
            IsLoginErrorMessageVisible = true;
            LoginError = "emailAndPasswordRequired";
        }
    }

    private void SetWrongCredentialsErrorMessage()
    {
        // The failure is recorded first and the status is read afterwards. If this failure trips
        // the protection, the too-many-attempts state is shown instead of the wrong-credentials
        // errors.
        _bruteForceProtectionService.ActivateBruteForceProtectionOnFailLogin();
        if (_bruteForceProtectionService.Status.IsProtectionActivated)
        {
            ShowTooManyRequestsError();
        }
        else
        {
            AddError(nameof(Username), Texts.LoginScreen_Validate_WrongCredentials);
            AddError(nameof(Password), Texts.LoginScreen_Validate_WrongCredentials);
            IsLoginErrorMessageVisible = true;
            IsLoginGuideVisible = true;
            LoginError = "wrongCredentials";
        }
    }

    private void ShowTooManyRequestsError()
    {
        // With both fields filled, the message is attached to each field; otherwise it goes under
        // a "GenericError" key so it is still shown. The login guide is hidden in both cases.
        if (!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(Username))
        {
            AddError(nameof(Username), Texts.LoginScreen_ErrorMessage_TooManyAttempts);
            AddError(nameof(Password), Texts.LoginScreen_ErrorMessage_TooManyAttempts);
        }
        else
        {
            AddError("GenericError", Texts.LoginScreen_ErrorMessage_TooManyAttempts);
        }
        IsLoginErrorMessageVisible = true;
        IsLoginGuideVisible = false;
        LoginError = "tooManyAttempts";
    }

    private void HideTooManyRequestsError()
    {
        // Only hides the banner and leaves the error code and field errors unchanged.
        IsLoginErrorMessageVisible = false;
    }

    private async Task HandleLoginError(DomainException e)
    {
        switch (e.DomainType)
        {
            case DomainExceptionTypes.ApiTooManyRequests:
                await _dialogManager.LegacyShowTooManyAttemptsDiagnosticsCollection();
                break;
            case DomainExceptionTypes.TwoFactorAuthenticationRequired:
                // AdditionalArgs index 0 is passed as the access token and index 1 as the renew
                // token, the same order used for TwoFactorAuthRequiredError in
                // ValidateLoginResult.
                await PublishMessageSilently(
                    new ShowTwoFactorAuthenticationScreen(e.AdditionalArgs![0].ToString(), e.AdditionalArgs[1].ToString()));
                break;
            default:
                // For any other domain exception, restriction mode is checked before the
                // unreachable-API dialog is shown.
                await _restrictionModeManager.CheckRestrictionMode();
                await ShowApiUnreachableDialog();
                break;
        }
    }

    private async Task ShowApiUnreachableDialog()
    {
        // The warning dialog offers contact support as its primary action and a guide as its
        // tertiary action. Each action opens its page through a browser message, and
        // "UnreachableApi" is used as the analytics label.
        var model = new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.CantReachAPI_ModalTitle_Text,
            Description = Texts.CantReachAPI_ModalDescription_Text,
            PrimaryAction = (Texts.ContactSupport, async () =>
            {
                await PublishMessageSilently(new ShowBrowserMessage(LinkType.ContactUs));
            }),
            TertiaryAction = (Texts.ModalDialogManager_SeeAGuide, async () =>
            {
                await PublishMessageSilently(new ShowBrowserMessage(LinkType.ApiUnreachableGuide));
            }),
            Analytics = new AnalyticsDetails
                {
                    Label = "UnreachableApi"
            }
        };

        await _dialogNotifier.Show(ProductType.General, model);

    }
}
