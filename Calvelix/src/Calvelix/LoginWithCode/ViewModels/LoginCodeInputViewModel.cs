/*
 * Screen view model for typing a login code and submitting it for validation. Input holds the
 * typed text, and LoginCommand is enabled only while that text has non-whitespace content; running
 * the command asks ILoginWithCode to validate the code. IsCodeInvalid records the outcome of the
 * last attempt and drives ErrorMessage. All reactive members and the command subscription are
 * registered in one composite and released together by Dispose.
 */
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Disposables;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.TinyLinq;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.ReactiveProperty;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.LoginWithCode;
using Calvelix.Utilities;
using System;
using System.Threading.Tasks;
using Quartz.Util;

namespace Calvelix.LoginWithCode.ViewModels
{
    public class LoginCodeInputViewModel : AppScreen, IWithHeader, IDisposable
    {
        private readonly ILoginWithCode _loginWithCode;
        private readonly IUserNotifier _userNotifier;
        private readonly IAnalyticsController _analyticsController;
        private readonly CompositeDisposable _compositeDisposable = new();
        
        public LoginCodeInputViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ILoginWithCode loginWithCode,
            IUserNotifier userNotifier)
            : base(eventAggregator, analyticsController)
        {
            _loginWithCode = loginWithCode;
            _userNotifier = userNotifier;
            _analyticsController = analyticsController;

            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = new EmptyTranslation()
            };

            Input = new ReactivePropertySlim<string>(string.Empty)
                .AddTo(_compositeDisposable);
            IsCodeInvalid = new ReactivePropertySlim<bool>(false)
                .AddTo(_compositeDisposable);

            // Maps the flag to text: true gives the localized enter-valid-code message and false
            // an empty string, so the view can bind the message directly.
            ErrorMessage = IsCodeInvalid
                .Select(a => a ? Texts.LoginWithCode_EnterValidCode : string.Empty)
                .ToReadOnlyReactivePropertySlim()
                .AddTo(_compositeDisposable);

            // Enablement follows Input: empty or whitespace-only text, such as a few spaces,
            // disables the command, and each change to Input re-evaluates it.
            LoginCommand = Input
                .Select(a => !a.IsNullOrWhiteSpace())
                .ToAsyncRelayCommand(Login, _compositeDisposable);
        }

        public ReactivePropertySlim<string> Input { get; }
        public ReactivePropertySlim<bool> IsCodeInvalid { get; }
        public ReadOnlyReactivePropertySlim<string> ErrorMessage { get; }
        public CommunityToolkit.Mvvm.Input.AsyncRelayCommand LoginCommand { get; }

        public void Dispose()
        {
            _compositeDisposable.Dispose();
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();

            _analyticsController.TriggerScreenViewEvent(
                "LogInWithCodeScreen",
                "SettingsEnterCode").Forget();
        }

        /// <summary>
        /// Input is cleared on both outcomes, which also disables the command until new text is
        /// typed. On success the invalid flag is reset before the success dialog is awaited, so any
        /// earlier error message is gone while the dialog shows. On failure the flag is set after
        /// the analytics call, which is not awaited.
        /// </summary>
        private async Task Login()
        {
            if (await _loginWithCode.ValidateLoginCode(Input.Value))
            {
                IsCodeInvalid.Value = false;
                Input.Value = string.Empty;

                await _userNotifier.ShowProductDialog(ProductType.Settings, new DialogModel
                {
                    Type = DialogIconType.Success,
                    MainText = Texts.LoginWithCode_LoggedIn,
                    Description = Texts.LoginWithCode_ItMightTakeFewSecondsToRefresh,
                    PrimaryAction = (Texts.Okay_Text, () => { })
                });

                _analyticsController.TriggerEvent("Login", "LogInWithCode", "ValidCodeEntered").Forget();

                return;
            }

            _analyticsController.TriggerEvent("Login", "LogInWithCode", "InvalidCodeEntered").Forget();

            IsCodeInvalid.Value = true;
            Input.Value = string.Empty;
        }
    }
}
