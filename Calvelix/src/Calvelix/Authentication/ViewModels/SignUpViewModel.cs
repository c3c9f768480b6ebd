/*
 * Runs an embedded sign-up browser page and reacts to where that page navigates. The page address
 * is built from a configured action template, the UI language, an authorization hash when a user
 * is logged in, and the user's country code when geolocation has one. Browser navigation events
 * pass into Navigate, which acts on two addresses. The base page triggers a login or go-back
 * message followed by an OK dialog. The sign-up-complete address triggers a three-choice rewards
 * dialog. Login state comes from the listener callbacks, and deactivation resets the page to the
 * service order address.
 */
namespace Calvelix.Authentication.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;
    using System.Threading.Tasks;
    using System.Windows.Navigation;
    using Calvelix.Application;
    using Calvelix.Authentication.Messages;
    using Calvelix.Domain;
    using Calvelix.Domain.Authentication;
    using Calvelix.Domain.Resiliency;
    using Calvelix.Headers;
    using Calvelix.Languages;
    using Calvelix.ModalDialogs;
    using Calvelix.Settings.Messages;
    using Calvelix.Domain.Analytics;

    public class SignUpViewModel : AppScreen, IListenUserLoginLogout
    {
        /// <summary>
        /// Action name used when the rewards choice opens the rewards page in the external browser.
        /// </summary>
        private const string RewardsActionName = "rewards";

        private readonly IUserAuthenticationManager authManager;
        private readonly Uri basePageUrl;
        private readonly Uri baseCalvelixWebsiteUrl;
        private readonly IBrowser browser;
        private readonly IModalDialogManager modalDialogManager;
        private readonly ConstrainedUrl constrainedUrl;
        private readonly IGeolocation geolocation;
        /// <summary>
        /// Starts empty, so the template gets an empty action until one is assigned.
        /// </summary>
        private string actionName = string.Empty;
        private Uri pageUrl;
        private bool orderPageIsLoaded;
        /// <summary>
        /// Set only by the login and logout callbacks; it decides whether a hash is requested and
        /// which message ShowContactUs sends.
        /// </summary>
        private bool userLoggedIn;

        public SignUpViewModel(
            Uri basePageUrl,
            IBrowser browser,
            IModalDialogManager modalDialogManager,
            Caliburn.Micro.IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ConstrainedUrl constrainedUrl,
            IGeolocation geolocation,
            IUserAuthenticationManager authenticationManager)
            : base(eventAggregator, analyticsController)
        {
            this.browser = browser;
            this.modalDialogManager = modalDialogManager;
            this.basePageUrl = basePageUrl;
            this.constrainedUrl = constrainedUrl;
            this.geolocation = geolocation;
            this.authManager = authenticationManager;

            // Resolving "/" against the base page keeps only its scheme and authority, so the
            // action template is filled with the site root rather than the page path.
            this.baseCalvelixWebsiteUrl = new Uri(this.basePageUrl, "/");
        }

        [Localizable(false)]
        public string ActionName
        {
            get => this.actionName;
            set => this.actionName = value;
        }

        public Uri PageUrl
        {
            get => this.pageUrl;
            // The setter hands off to UpdatePageUrl, so the getter keeps returning the previous
            // address until the asynchronous unconstraining finishes.
            private set => this.UpdatePageUrl(value);
        }

        public bool OrderPageIsLoaded
        {
            get => this.orderPageIsLoaded;
            private set => this.Set(ref this.orderPageIsLoaded, value, nameof(this.OrderPageIsLoaded));
        }

        public void OnNavigated(NavigationEventArgs e)
        {
            // Both the navigated and navigating handlers pass their URI to Navigate, so each of
            // its checks runs for both events.
            this.Navigate(e.Uri);
        }

        public void OnNavigating(NavigatingCancelEventArgs e)
        {
            this.Navigate(e.Uri);
        }

        public void OnLoadCompleted(NavigationEventArgs e)
        {
            this.CompleteLoad(e.Uri);
        }

        [Localizable(false)]
        public async void Navigate(Uri uri)
        {
            // The two checks are independent, so a URI matching both would show both dialogs one
            // after the other.
            if (uri.Equals(this.basePageUrl))
            {
                await this.ShowContactUs();
            }

            // A plain substring test on the whole URI string, query included.
            if (uri.ToString().Contains(Configuration.BrowserUrlSignUpComplete))
            {
                await this.ProcessUserPromoCode();
            }
        }

        [Localizable(false)]
        public void CompleteLoad(Uri uri)
        {
            if (!uri.AbsoluteUri.Contains("/"))
            {
                return;
            }

            this.OrderPageIsLoaded = true;
        }

        public void OnUserLoggedIn(User user)
        {
            this.userLoggedIn = true;
        }

        public void OnUserLoggedOut()
        {
            this.userLoggedIn = false;
        }

        [Localizable(false)]
        public async Task<string> GetSignUpUriForBrowser(string actionName = null)
        {
            var localizedActionName = await this.GetLocalizedName(actionName);
            // Builds the same address as the embedded page, then removes the action-name
            // placeholder token so the external browser never receives it.
            return localizedActionName.Replace(Configuration.BrowserActionNameVariable, string.Empty);
        }

        internal override async Task OnInitialized()
        {
            await base.OnInitialized();
            // Runs after base initialization; the assignment goes through UpdatePageUrl, so the
            // URL is unconstrained before it is stored.
            this.PageUrl = new Uri(await this.GetLocalizedName());
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Fills the service order template with the base page URL. Clearing OrderPageIsLoaded
            // lets the next load completion set it again.
            this.PageUrl = new Uri(string.Format(Configuration.ServiceOrderUrl, this.basePageUrl));
            this.OrderPageIsLoaded = false;
        }

        [Localizable(false)]
        private async Task<string> GetLocalizedName(string actionName = null)
        {
            var geoEntry = await this.geolocation.GetUserGeoEntry();
            var actionNameText = string.Format(
                Configuration.NavigateReplacePaymentAction,
                this.baseCalvelixWebsiteUrl,
                actionName ?? this.ActionName);
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            // When no user is logged in, the hash parameter is still added but with an empty
            // value.
            var hash = this.userLoggedIn
                ? await this.authManager.GetAuthorizationHash()
                : string.Empty;

            var url = actionNameText +
                      $"&{Configuration.BrowserLanguagePropertyName}={language}" +
                      $"&{Configuration.BrowserAuthorizationHashPropertyName}={hash}";

            // The country parameter is added only when a geo entry exists and its code is
            // non-empty; otherwise the URL stays as built.
            return !geoEntry.HasValue || string.IsNullOrEmpty(geoEntry.Value.IsoCountryCode)
                ? url
                : url + $"&{Configuration.BrowserContryIsoCodePropertyName}={geoEntry.Value.IsoCountryCode}";
        }

        private async Task ShowContactUs()
        {
            // Logged-out users are sent to login and logged-in users go back; the OK dialog
            // appears in both cases.
            if (!this.userLoggedIn)
            {
                this.ShowMessage(new ShowLoginMessage());
            }
            else
            {
                this.ShowMessage(new GoBackMessage());
            }

            await this.modalDialogManager.ShowOkMessage(
                new LocalizedString(Loc.Names.NavigationNowOnTheCalvelixRegister),
                new LocalizedString(Loc.Names.NavigationYouCanCompleteYourRegistrationThere),
                new LocalizedString(Loc.Names.GeneralOk));
        }

        private async Task ProcessUserPromoCode()
        {
            // The three buttons map to the callbacks in order: open rewards opens the rewards
            // page, keep ordering returns to contact us, and skip reloads the page.
            await this.modalDialogManager.ShowError(
                new LocalizedString(Loc.Names.ServiceOrderJoinRewardsProgram),
                new LocalizedString(Loc.Names.ServiceOrderToJoinRewardsProgramPleaseGoToCalvelixConnect),
                null,
                new LocalizedString(Loc.Names.ServiceOrderOpenRewardsPage),
                new LocalizedString(Loc.Names.ServiceOrderKeepOrdering),
                new LocalizedString(Loc.Names.DeviceManagerSkip),
                null,
                () => this.OpenRewardsPage(),
                () => this.GoBackToContactUs(),
                () => this.ReloadPage(),
                false);
        }

        private async void UpdatePageUrl(Uri uri)
        {
            var unconstrainedUrl = await this.constrainedUrl.UnconstrainUrl(uri.AbsoluteUri);
            // Set raises the PageUrl change notification so the bound browser picks up the new
            // address.
            this.Set(ref this.pageUrl, new Uri(unconstrainedUrl), nameof(this.PageUrl));
        }

        private async void OpenRewardsPage()
        {
            // Leaves the current screen, then opens the rewards sign-up address in the external
            // browser.
            this.ShowMessage(new GoBackMessage());
            await this.browser.ShowLink(await this.GetSignUpUriForBrowser(RewardsActionName));
        }

        private void GoBackToContactUs()
        {
            this.ShowMessage(new GoBackMessage());
            // Going back comes first, so the contact-us screen is shown from the previous screen.
            this.ShowMessage(new ShowContactUsMessage());
        }

        private async void ReloadPage()
        {
            // Resets to the service order address and then rebuilds the localized URL, so the
            // current login state, language and location are read again.
            this.OnDeactivate(false);
            await this.OnInitialized();
        }
    }
}
