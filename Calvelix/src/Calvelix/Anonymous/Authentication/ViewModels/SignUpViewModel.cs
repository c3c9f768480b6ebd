/*
 * View model for a sign-up web page shown inside the app. Activation clears the loaded flag and
 * builds a sign-up URL from the base page, action name, UI language, an authorization hash (only
 * while logged in) and the stored country. Assigning PageUrl rewrites that URL through
 * ConstrainedUrl before the view sees it, and deactivation swaps in a blank page. Login and logout
 * events toggle UserIsLoggedIn, which decides whether later URLs carry a token. The failure dialog
 * can reload the page in the app or hand the current URL to an external browser and go back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Navigation;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Controls.Navigation;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Headers;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Routing.Services;
using GenericDialog = Calvelix.Dialogs.GenericDialog;

namespace Calvelix.Anonymous.Authentication.ViewModels
{
    public class SignUpViewModel : AppScreen, IListenUserLogin, IListenUserLogout
    {
        private readonly IUserAuthenticationManager _authenticationManager;
        private readonly Uri _basePageUrl;
        private readonly IDialogManager _dialogManager;
        private readonly ConstrainedUrl _constrainedUrl;
        private readonly SettingsStorage _settingsStorage;
        private readonly LoginViewModel _loginViewModel;
        private readonly IAppNavigator _appNavigator;
        private Uri _pageUrl;
        private bool _orderPageIsLoaded;
        private bool _isUserLoggedIn;
        private string _actionName = "Create account success";

        public SignUpViewModel(
            Uri basePageUrl,
            IDialogManager dialogManager,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ConstrainedUrl constrainedUrl,
            IUserAuthenticationManager authenticationManager,
            SettingsStorage settingsStorage,
            LoginViewModel loginViewModel,
            IAppNavigator appNavigator
            ) : base(eventAggregator, analyticsController)
        {
            _dialogManager = dialogManager;
            _constrainedUrl = constrainedUrl;
            _authenticationManager = authenticationManager;
            _settingsStorage = settingsStorage;
            _loginViewModel = loginViewModel;
            _appNavigator = appNavigator;
            // Relative resolution keeps the base's last path segment only when the base path ends
            // with a slash; otherwise "redirect-to-purchase" replaces that segment.
            _basePageUrl = new Uri(basePageUrl, "redirect-to-purchase");
        }

        [Localizable(false)]
        public string ActionName
        {
            get => _actionName;
            set => _actionName = value;
        }

        /// <summary>
        /// The setter stores nothing directly: SetUri finishes after an awaited domain lookup, so a
        /// read right after assignment can still return the previous Uri.
        /// </summary>
        public Uri PageUrl
        {
            get => _pageUrl;
            private set => SetUri(value);
        }

        public bool OrderPageIsLoaded
        {
            get => _orderPageIsLoaded;
            private set => Set(ref _orderPageIsLoaded, value);
        }

        public bool UserIsLoggedIn
        {
            get => _isUserLoggedIn;
            set => Set(ref _isUserLoggedIn, value, nameof(UserIsLoggedIn));
        }

        public void OnLoadCompleted(NavigationEventArgs e)
        {
            // The navigated Uri is passed on but ignored; any completed load only sets the flag.
            CompleteLoad(e.Uri);
        }

        public void CompleteLoad(Uri uri)
        {
            OrderPageIsLoaded = true;
        }

        public async void TryLoginWithHash(string hash)
        {
            // Leaves this screen before logging in with the hash, so the login result lands on
            // whatever screen was previous.
            await _appNavigator.GoToPreviousScreen();
            await _authenticationManager.Login(hash);
        }

        public async Task<string> GetSignUpUriForBrowser(string actionName = null)
        {
            // Removes every occurrence of that text, for example one carried in the base URL or a
            // caller's action name; if none is present the string is unchanged.
            return (await GetSignUpUrlString(actionName)).Replace("rp=login%2F", "");
        }

        public async Task ShowSignUpFailureDialog()
        {
            await _dialogManager.Show(GenericDialog.GenericDialogIconType.Error,
                new LocalizedString(@"Accounts_Error"),
                new LocalizedString(@"create_account_error_message"),
                null,
                new LocalizedString(@"Close"),
                new LocalizedString(@"Try again"),
                new LocalizedString(@"Try in browser"),
                RetryInApp,
                RetryInBrowser,
                CloseDialog);
        }

        public void OnUserLoggedIn(User user)
        {
            UserIsLoggedIn = true;
        }

        public void OnUserLoggedOut()
        {
            UserIsLoggedIn = false;
        }

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();
            await TryLoadContentAsync();
        }

        private async Task TryLoadContentAsync()
        {
            // Reset first so the view treats the page as loading until the browser reports
            // completion through OnLoadCompleted.
            OrderPageIsLoaded = false;
            var url = await GetSignUpUrlString();
            PageUrl = new Uri(url);
        }

        internal override async Task DeactivateAsync(bool close)
        {
            await base.DeactivateAsync(close);
            // Loading about:blank unloads the sign-up page while the screen is inactive.
            PageUrl = new Uri(@"about:blank");
        }

        [Localizable(false)]
        private async Task<string> GetSignUpUrlString(string actionName = null)
        {
            var country = await _settingsStorage.GetUsersCountryIsoCode();
            // With no argument the ActionName default is used, giving
            // "...redirect-to-purchase?freeTrialForm=0&actionName=Create account success", with
            // values inserted as-is.
            var url = string.Format("{0}?freeTrialForm=0&actionName={1}", _basePageUrl, actionName ?? ActionName);
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            // When logged out the parameter is still appended, with an empty value ("&token=").
            var token = UserIsLoggedIn ? await _authenticationManager.GetAuthorizationHash() : string.Empty;
            url = url + "&lang=" + language + "&token=" + token;
            // The country parameter is added only when a country code is stored.
            url = string.IsNullOrEmpty(country) ? url : url + "&country=" + country;
            return url;
        }

        private async void SetUri(Uri uri)
        {
            var availableDomain = await _constrainedUrl.GetCachedAvailableDomain();
            // Maps the absolute URL onto the cached available domain, and the property is updated
            // with the rewritten form.
            var unconstrainedUrl = _constrainedUrl.UnconstrainUrl(uri.AbsoluteUri, availableDomain.Url);
            Set(ref _pageUrl, new Uri(unconstrainedUrl), nameof(PageUrl));
        }

        private async void CloseDialog()
        {
            // Reloads exactly as "Try again" does: deactivate, which blanks the page, then rebuild
            // the URL.
            await DeactivateAsync(false);
            await TryLoadContentAsync();
        }

        private void RetryInBrowser()
        {
            // Sends the current, already rewritten page URL to the external browser, then returns
            // to the previous screen without awaiting it.
            PublishMessage(new ShowBrowserMessage(PageUrl.AbsoluteUri), string.Empty);
            _appNavigator.GoToPreviousScreen();
        }

        private async void RetryInApp()
        {
            await DeactivateAsync(false);
            await TryLoadContentAsync();
        }
    }
}
