/*
 * Backs the account section of settings: it shows the signed-in user's email, an antivirus
 * reminder date, a link-accounts option gated by an experiment, and a logout flow. InitializeAsync
 * loads the email and the user's culture, formats the reminder the observer already holds, and
 * then asks the reminder manager to refresh. Any later AntivirusReminderChanged message goes
 * through the same RefreshAntivirusReminder path. The culture is read before the first refresh
 * because the reminder date is formatted with it. Logout happens only inside the confirmation
 * dialog's primary action, which also empties the shared memory cache.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.AntivirusReminder.Messages;
using Calvelix.AntivirusReminder.Observers;
using Calvelix.Application;
using Calvelix.Application.Constants;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Analytics;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Subscriptions.Events;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Payment;
using Calvelix.Subscriptions;
using Calvelix.Utilities;
using Calvelix.Utilities.Browsing;
using Calvelix.Utilities.Functional;
using Calvelix.AntivirusReminder.ViewModels;
using Calvelix.Common.Models;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Settings;
using Calvelix.LoginWithCode.ViewModels;
using Calvelix.Payment.Messages;
using Calvelix.Payment.PaymentObserver;

namespace Calvelix.Settings.ViewModels
{
    public class MyAccountViewModel : AppScreen, IWithHeader, IHandle<AntivirusReminderChanged>
    {
        private readonly IUserManager _userManager;
        private readonly IDialogNotifier _dialogNotifier;
        private readonly IAntivirusReminderManager _antivirusReminderManager;
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
        private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;
        private readonly IAntivirusReminderObserver _antivirusReminderObserver;
        private readonly SettingsStorage _settingsStorage;
        /// <summary>
        /// Month-day-year pattern, read once from the time options at construction and combined
        /// with _cultureInfo when the reminder date is formatted.
        /// </summary>
        private readonly string _dateFormat;
        private readonly IBrowser _browser;
        private readonly IMemoryCache _memoryCache;
        private readonly IAppNavigator _appNavigator;
        /// <summary>
        /// Stays unset until InitializeAsync builds it from the stored culture name;
        /// RefreshAntivirusReminder formats the date with it.
        /// </summary>
        private CultureInfo _cultureInfo = null!;
        private bool _isAntivirusReminderVisible;
        private string _email = null!;
        private string _antivirusReminderDate = null!;
        /// <summary>
        /// Bound flag that ActivateAsync sets from the experiment list.
        /// </summary>
        private bool _isAccountLinkEnabled;

        public MyAccountViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            MyPlanViewModel myPlan, IUserManager userManager, IDialogNotifier dialogNotifier,
            SettingsStorage settingsStorage, IAntivirusReminderManager antivirusReminderManager,
            IFeatureAvailabilityProvider featureAvailabilityProvider,
            IAntivirusCompatibilityChecker antivirusCompatibilityChecker,
            IAntivirusReminderObserver antivirusReminderObserver, TimeFormatOptions timeFormatOptions,
            IBrowser browser, IMemoryCache memoryCache, IAppNavigator appNavigator
            ) :
            base(
                eventAggregator,
                analyticsController)
        {
            MyPlan = myPlan;
            _settingsStorage = settingsStorage;
            _userManager = userManager;
            _dialogNotifier = dialogNotifier;
            _antivirusReminderManager = antivirusReminderManager;
            _featureAvailabilityProvider = featureAvailabilityProvider;
            _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
            _antivirusReminderObserver = antivirusReminderObserver;
            _browser = browser;
            _dateFormat = timeFormatOptions.MonthDayYearDateFormat;
            _memoryCache = memoryCache;
            _appNavigator = appNavigator;

            // The header text is translated once here, so it keeps the language in effect when the
            // screen is constructed.
            HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation(nameof(Texts.SettingsScreen_SectionName_MyAccount)) };
            // Both commands wrap the private methods below so that views can bind to them.
            ShowAntivirusReminderCommand = new AsyncRelayCommand(ShowAntivirusReminder);
            LogoutCommand = new AsyncRelayCommand(Logout);
        }

        public IAsyncRelayCommand LogoutCommand { get; }

        public IAsyncRelayCommand ShowAntivirusReminderCommand { get; }

        public bool IsAccountLinkEnabled
        {
            get => _isAccountLinkEnabled;
            set => Set(ref _isAccountLinkEnabled, value);
        }

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        public string AntivirusReminderDate
        {
            get => _antivirusReminderDate;
            set => Set(ref _antivirusReminderDate, value);
        }

        public bool IsAntivirusReminderVisible
        {
            get => _isAntivirusReminderVisible;
            set => Set(ref _isAntivirusReminderVisible, value);
        }

        public MyPlanViewModel MyPlan { get; }

        /// <summary>
        /// Uses the reminder carried by the message rather than the observer's value, then applies
        /// the same visibility rules as InitializeAsync.
        /// </summary>
        public async Task HandleAsync(AntivirusReminderChanged message, CancellationToken cancellationToken)
        {
            await RefreshAntivirusReminder(message.AntivirusReminder);
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        public async Task ShowLoginCodeInput()
        {
            await _appNavigator.OpenScreen<LoginCodeInputViewModel>();
        }

        public async Task ShowChangePassword()
        {
            await _appNavigator.OpenScreen<ChangePasswordViewModel>();
        }

        /// <summary>
        /// The analytics event is sent only after ShowLink completes, so if opening the link
        /// throws, no click is recorded.
        /// </summary>
        public async Task LinkAccounts()
        {
            await _browser.ShowLink(CalvelixUrls.Account.LinkAccountUrl());

            await AnalyticsController.TriggerButtonClickEvent("LoginWithExternalAuthLinkAccounts");
        }

        /// <summary>
        /// Reads the experiments again on every call, so the link option follows the current
        /// assignment. The link is enabled only for the B variant of "feature_acc_link_multiple".
        /// Screen-view analytics is fire-and-forget and is not awaited.
        /// </summary>
        internal override async Task ActivateAsync()
        {
            var experiments = await _settingsStorage.GetExperiments();
            IsAccountLinkEnabled = experiments.HasBVariantOf("feature_acc_link_multiple");
            AnalyticsController.TriggerScreenViewEvent("SettingsAccount").Forget();
        }

        internal override async Task InitializeAsync()
        {
            // The email is read once here and is not refreshed afterwards.
            Email = (await _userManager.GetCurrentUser()).Email;
            
            var cultureName = await _settingsStorage.GetCultureName();
            _cultureInfo = new CultureInfo(cultureName);
            
            // First shows whatever reminder the observer currently holds, then triggers a refresh
            // in the manager. Any result that arrives as an AntivirusReminderChanged message is
            // handled by HandleAsync.
            await RefreshAntivirusReminder(_antivirusReminderObserver.AntivirusReminder);
            await _antivirusReminderManager.RefreshAntivirusReminder();
        }

        [SuppressMessage("", "VSTHRD100")]
        private async Task Logout()
        {
            // The click is recorded before the dialog opens, so it is counted even if the user
            // cancels.
            AnalyticsController.TriggerEvent("MyAccount", "Logout").Forget();
            await ShowLogoutDialog();
        }

        private async Task ShowAntivirusReminder()
        {
            await _appNavigator.OpenScreen<AntivirusReminderViewModel>();
        }

        private async Task ShowLogoutDialog()
        {
            // The dialog only asks; nothing is logged out unless the user picks the primary
            // action.
            await _dialogNotifier.Show(ProductType.Settings, new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = Texts.QuestionScreen_HeaderText_Logout,
                Description = Texts.QuestionScreen_DetailsText_Logout,
                PrimaryAction = (Texts.QuestionScreen_ButtonText_Logout, async () =>
                {
                    // Inside the action the steps run in this order: log out, record the intent
                    // event, then empty the cache, so cached entries are dropped only after the
                    // logout call has returned.
                    await _userManager.Logout();
                    AnalyticsController.TriggerEvent("Logout", "UserIntent").Forget();
                    ClearCache();
                }),
                Analytics = new AnalyticsDetails { Label = "LogoutWarning" },
            });
        }

        /// <summary>
        /// There are three outcomes. The reminder is hidden whenever ShouldHideAntivirusReminder
        /// says so, regardless of the reminder. It is shown with a formatted date when a reminder
        /// exists, and hidden otherwise. The date text is not cleared when hidden; it keeps its
        /// last value.
        /// </summary>
        private async Task RefreshAntivirusReminder(Option<Calvelix.Domain.Antivirus.AntivirusReminder.AntivirusReminder> antivirusReminder)
        {
            if (await ShouldHideAntivirusReminder())
            {
                IsAntivirusReminderVisible = false;
                return;
            }

            if (antivirusReminder.HasValue)
            {
                AntivirusReminderDate = antivirusReminder.Value.ReminderDate.ToString(_dateFormat, _cultureInfo);
                IsAntivirusReminderVisible = true;
                return;
            }

            IsAntivirusReminderVisible = false;
        }

        /// <summary>
        /// Hides the reminder when the Antivirus feature is already available or when the
        /// compatibility checker reports the antivirus as incompatible. For example, feature
        /// unavailable and compatible gives false, so the reminder may show. Feature available
        /// gives true without running the compatibility check, because || short-circuits.
        /// </summary>
        private async Task<bool> ShouldHideAntivirusReminder()
        {
            return await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus) ||
                   !IsAntivirusSupported();
        }

        /// <summary>
        /// Requires the injected IMemoryCache to be the concrete MemoryCache, otherwise the cast
        /// throws InvalidCastException; Compact(1.0) removes all of the entries.
        /// </summary>
        private void ClearCache()
        {
            ((MemoryCache)_memoryCache).Compact(1.0);
        }

        private bool IsAntivirusSupported()
        {
            return _antivirusCompatibilityChecker.IsAntivirusCompatible();
        }
    }
}
