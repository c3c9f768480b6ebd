/*
 * Shown when an external login has no matching account. It lets the user create an account from
 * the registration token through ExternalLogin and then opens the order page for plan selection.
 * If account creation fails, a warning dialog offers a guide or closing this screen. The Factory
 * delegate has the same three per-screen values as the constructor's last parameters (email,
 * registration token, external login), while the services are supplied separately.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Anonymous.Authentication.Services;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Payment.Messages;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Anonymous.Authentication.ViewModels;

public class RegisterAccountViewModel : AppScreen, IWithHeader
{
    private readonly SettingsStorage _settingsStorage;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IAppNavigator _appNavigator;
    private string _emailAddress;
    private bool _isBusy;
    private bool _isDarkMode;

    public RegisterAccountViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        SettingsStorage settingsStorage,
        ILegacyDialogManager dialogManager,
        IAppNavigator appNavigator,
        string emailAddress,
        string registrationToken,
        ExternalLogin externalLogin)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _dialogManager = dialogManager;
        _appNavigator = appNavigator;

        EmailAddress = emailAddress;
        RegistrationToken = registrationToken;
        ExternalLogin = externalLogin;
        
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("RegisterAccountScreen_ButtonText_CreateAccount")
        };
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public string EmailAddress
    {
        get => _emailAddress;
        private set => Set(ref _emailAddress, value);
    }

    public bool IsDarkMode 
    { 
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    private string RegistrationToken { get; }

    private ExternalLogin ExternalLogin { get; }
    
    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task CreateAccount()
    {
        try
        {
            // The click analytics event is sent before IsBusy is set, and a failure in any step of
            // this try block, analytics included, leads to the failure dialog.
            await AnalyticsController.TriggerButtonClickEvent("LoginWithExternalAuthCreateNewAccount", ExternalLogin.AuthenticationProvider);
            
            IsBusy = true;
            // The order page message is published only after CreateAccount completes without
            // throwing.
            await ExternalLogin.CreateAccount(RegistrationToken);
            await AnalyticsController.TriggerEvent("Login", "LoginWithExternalAuthCreateNewAccount", ExternalLogin.AuthenticationProvider);
            // False is passed to the order page message and an empty string as the second argument
            // to PublishMessage.
            await PublishMessage(new ShowOrderPageMessage(false), "");
            await AnalyticsController.TriggerScreenViewEvent("LoginWithExternalAuthSelectPlan");
        }
        catch (Exception)
        {
            await _dialogManager.Show(
                DialogTemplate.DialogIconType.Warning,
                Texts.RegisterAccountFailed_TitleText,
                Texts.RegisterAccountFailed_Description,
                null,
                Texts.ModalDialogManager_SeeAGuide,
                Texts.UserNotFound_ButtonText,
                null,
                GetAGuide,
                () => { TryCloseAsync(); },
                null,
                null,
                "UseAnotherLoginOption"
            );

            // A local async void function is used so it fits the dialog's callback parameter; it
            // opens the login-with-code guide.
            async void GetAGuide() =>
                await PublishMessageSilently(new ShowBrowserMessage(LinkType.LoginWithCodeGuide));
        }
        finally
        {
            // The finally block clears IsBusy on both success and failure, after the dialog call
            // has returned.
            IsBusy = false;
        }
    }

    /// <summary>
    /// Differs from GoBack only in the analytics label, "AlreadyHaveAnAccount", before returning to
    /// the previous screen.
    /// </summary>
    public async Task GoBackWithAnalytics()
    {
        await AnalyticsController.TriggerButtonClickEvent("LoginWithExternalAuthBackToLogin", "AlreadyHaveAnAccount");
        await _appNavigator.GoToPreviousScreen();
    }

    public async Task GoBack()
    {
        // Records the "CrossButton" label, then navigates to the previous screen.
        await AnalyticsController.TriggerButtonClickEvent("LoginWithExternalAuthBackToLogin", "CrossButton");
        await _appNavigator.GoToPreviousScreen();
    }

    internal override async Task InitializeAsync()
    {
        // Only the dark-mode flag is loaded on initialization; the email and token are set once in
        // the constructor.
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
    }

    public delegate RegisterAccountViewModel Factory(
        string emailAddress,
        string registrationToken,
        ExternalLogin externalLogin);
}
