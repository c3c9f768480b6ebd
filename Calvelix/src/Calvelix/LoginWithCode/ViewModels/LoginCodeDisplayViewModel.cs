/*
 * Screen view model that shows a login code with its remaining lifetime and keeps both current
 * while the screen is active. On activation it reads the code from ILoginWithCode, shows its
 * expiry, and starts a timer that calls RefreshLoginCode once per configured LoginCodeExpiration
 * span. Deactivation stops that timer and the login service's own timers. Failures reported
 * through the service's exception event and failed code fetches both navigate back before showing
 * a dialog. The event subscription is made in the constructor and removed only when the screen is
 * deactivated with close set.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Errors;
using Calvelix.Domain.LoginWithCode;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.LoginWithCode.ViewModels
{
    public class LoginCodeDisplayViewModel : AppScreen, IWithHeader
    {
        private readonly ILoginWithCode _loginWithCode;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly ITimerObsolete _codeExpirationRefreshTimer;
        private readonly IRestrictionModeManager _restrictionModeManager;
        private readonly IAppNavigator _appNavigator;
        private readonly IToastNotificationService _toastNotificationService;
        private readonly SettingsStorage _settingsStorage;
        private readonly TimeSpan _codeExpirationRefreshTimerSpan;
        private TimeSpan _expirationTime;
        private string _loginCode;
        private bool _isDarkMode;

        public LoginCodeDisplayViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ILoginWithCode loginWithCode,
            ITimerObsolete codeExpirationRefreshTimer,
            ILegacyDialogManager dialogManager,
            IRestrictionModeManager restrictionModeManager,
            IAppNavigator appNavigator,
            IToastNotificationService toastNotificationService,
            SettingsStorage settingsStorage,
            AppOptions appOptions)
            : base(eventAggregator, analyticsController)
        {
            _loginWithCode = loginWithCode;
            _dialogManager = dialogManager;
            _restrictionModeManager = restrictionModeManager;
            _settingsStorage = settingsStorage;
            _codeExpirationRefreshTimer = codeExpirationRefreshTimer;
            _codeExpirationRefreshTimerSpan = appOptions.LoginCodeExpiration;
            _appNavigator = appNavigator;
            _toastNotificationService = toastNotificationService;

            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("LoginView_AlreadyLoggedIn_Text")
            };

            // Subscribed only here, so a screen that is deactivated without closing keeps
            // receiving exception events and can be reactivated without subscribing again.
            SubscribeToEvents();
        }

        public bool IsDarkMode
        {
            get => _isDarkMode;
            set => Set(ref _isDarkMode, value);
        }

        public TimeSpan ExpirationTime
        {
            get => _expirationTime;
            set => Set(ref _expirationTime, value);
        }

        public string LoginCode
        {
            get => _loginCode;
            set => Set(ref _loginCode, value);
        }

        /// <summary>
        /// Each read builds a new list and a new command; its single command opens the browser on
        /// the login-code link.
        /// </summary>
        public ICollection<ICommand> LinkCommands => new List<ICommand>
        {
            new RelayCommand(async _ => await LoginThroughWeb())
        };

        public ITranslation HeaderText { get; }
        public NavigationScreenHeaderModel HeaderModel { get; }

        /// <summary>
        /// Shows the copied toast first and only then fires the analytics event. That event is not
        /// awaited, so its delay or failure does not hold up the click.
        /// </summary>
        public async Task HandleCopyDetailsClicked()
        {
            await ShowCopiedToast();

            AnalyticsController.TriggerButtonClickEvent("LoginWithCodeCopy").Forget();
        }

        /// <summary>
        /// Timers stop on every deactivation, so no refresh runs while the screen is hidden. The
        /// event handler is detached only on close, matching the single subscription made in the
        /// constructor.
        /// </summary>
        internal override Task DeactivateAsync(bool close)
        {
            _codeExpirationRefreshTimer.Stop();
            _loginWithCode.StopTimers();

            if (close)
            {
                UnsubscribeFromEvents();
            }

            return Task.CompletedTask;
        }

        internal override async Task InitializeAsync()
        {
            IsDarkMode = await _settingsStorage.GetIsDarkMode();
        }

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();

            // The code is read before the timer starts, so the first display does not wait a full
            // refresh period.
            LoginCode = _loginWithCode.GetLoginCode().Code;

            RefreshCodeExpirationTime();

            _codeExpirationRefreshTimer.Start(
                _codeExpirationRefreshTimerSpan,
                RefreshLoginCode
            );

            AnalyticsController.TriggerScreenViewEvent(
                "LogInWithCodeScreen",
                "LogInCodeDisplayed").Forget();
        }

        private async Task LoginThroughWeb()
        {
            await PublishMessageSilently(
                new ShowBrowserMessage(LinkType.LoginCode)
            );
        }

        /// <summary>
        /// Runs on each timer tick. The expiry display is refreshed first, so it stays current even
        /// when no fetch follows. If the service reports the code as expired, the method stops
        /// there. Otherwise it asks for a new code: on success it shows the code with its new
        /// expiry, and on failure it leaves the screen and then shows the API-unreachable dialog.
        /// </summary>
        private async Task RefreshLoginCode()
        {
            RefreshCodeExpirationTime();

            // we handle and refresh code expiration display before api call
            if (_loginWithCode.CheckIfCodeExpired())
            {
                return;
            }

            if (await _loginWithCode.TryFetchLoginCode())
            {
                LoginCode = _loginWithCode.GetLoginCode().Code;

                RefreshCodeExpirationTime();

                return;
            }

            // Navigating back before the dialog means the dialog appears over the previous screen.
            await _appNavigator.GoToPreviousScreen();
            await ShowApiUnreachableDialog();
        }

        private async Task ShowCopiedToast()
        {
            await _toastNotificationService.ShowInActive<
                TextNotificationViewModel,
                TextNotificationModel>(
                new TextNotificationModel("CopiedToClipboard"));
        }

        /// <summary>
        /// The service reports the remaining lifetime in seconds; for example, a value of 90
        /// becomes a TimeSpan of 1 minute 30 seconds.
        /// </summary>
        private void RefreshCodeExpirationTime()
        {
            ExpirationTime = TimeSpan.FromSeconds(_loginWithCode.GetCodeExpirationTime());
        }

        /// <summary>
        /// Both buttons open a browser link by publishing a message: the primary button opens the
        /// contact page, the secondary button the unreachable-API guide.
        /// </summary>
        private async Task ShowApiUnreachableDialog()
        {
            await _dialogManager.Show(
                DialogTemplate.DialogIconType.Warning,
                Texts.CantReachAPI_ModalTitle_Text,
                Texts.CantReachAPI_ModalDescription_Text,
                primaryActionText: Texts.ContactSupport,
                secondaryActionText: Texts.ModalDialogManager_SeeAGuide,
                primaryAction: async () => await PublishMessageSilently(new ShowBrowserMessage(LinkType.ContactUs)),
                secondaryAction: async () => await PublishMessageSilently(new ShowBrowserMessage(LinkType.ApiUnreachableGuide)),
                analyticsName: "UnreachableApi"
            );
        }

        /// <summary>
        /// Always returns to the previous screen first, then picks the dialog by error kind. Rate
        /// limiting shows the too-many-attempts diagnostics dialog, and an API exception shows the
        /// unreachable dialog. Any other kind shows the unreachable dialog plus a restriction-mode
        /// check, which runs on a pool thread without being awaited.
        /// </summary>
        private async Task HandleLoginError(object _, DomainException args)
        {
            await _appNavigator.GoToPreviousScreen();

            switch (args.DomainType)
            {
                case DomainExceptionTypes.ApiTooManyRequests:
                    await _dialogManager.LegacyShowTooManyAttemptsDiagnosticsCollection();
                    break;
                case DomainExceptionTypes.ApiException:
                    await ShowApiUnreachableDialog();
                    break;
                default:
                    await ShowApiUnreachableDialog();
                    Task.Run(() => _restrictionModeManager.CheckRestrictionMode()).Forget();
                    break;
            }
        }

        private void SubscribeToEvents()
        {
            _loginWithCode.LoginWithCodeExceptionOccurred += LoginWithCodeOnLoginWithCodeExceptionOccurred;
        }

        private void UnsubscribeFromEvents()
        {
            _loginWithCode.LoginWithCodeExceptionOccurred -= LoginWithCodeOnLoginWithCodeExceptionOccurred;
        }

        /// <summary>
        /// This is async void because the event handler must return void, so the code that raises
        /// the event cannot await the work done here.
        /// </summary>
        private async void LoginWithCodeOnLoginWithCodeExceptionOccurred(object? sender, DomainException e)
        {
            await HandleLoginError(sender, e);
        }
    }
}
