using CommunityToolkit.Mvvm.Input;
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Analytics;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Shutdown.Messages;
using Calvelix.Common.Shutdown.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Updates.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Dialogs.BackgroundServices;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Home.ViewModels;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Locations.ViewModels;
using Calvelix.TrayPopUp.Messages;
using Calvelix.Utilities;
using System.Windows;
using System.Windows.Input;
using System;
using Caliburn.Micro;

namespace Calvelix.TrayPopUp.ViewModels
{
    /// <summary>
    /// Tray pop-up screen model. It is kept in sync only through event-aggregator messages, so it
    /// never polls the connection, login or update state.
    /// </summary>
    public class TrayPopUpViewModel : AppScreen, ITrayPopupStatusProvider,
        IHandle<VpnStateChanged>, IHandle<ApplicationUpdateNeeded>,
        IHandle<LanguageChanged>,
        IHandle<ShowPersonalizationScreenMessage>,
        IHandle<ShowUnpersonalizedScreenMessage>,
        IHandle<UserLoggedIn>, IHandle<UserLoggedOut>,
        IHandle<ExitLocationStateChanged>, IHandle<MostRecentLocationChangedEventArgs>
    {
        private readonly IDialogNotifier _dialogNotifier;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IDialogSettingsRepository _dialogSettingsRepository;
        private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;

        private bool _userIsLoggedIn;
        private bool _isOnboardingActive;
        private bool _updateIsAvailable;
        private object _mostRecentLocation;
        private FlowDirection _flowDirection;

        public TrayPopUpViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            IDialogNotifier dialogNotifier, VpnDashboardViewModel homeViewModel, IVpnConnectionManager vpnConnectionManager,
            IDialogSettingsRepository dialogSettingsRepository, UnpersonalizedViewModel unpersonalized, PersonalizationViewModel personalization,
            CustomFeatureControlViewModel customFeatureControl, ConnectionMetricsViewModel.Factory connectionMetricsFactory,
            VpnConnectionControlViewModel vpnConnectionControl, IViewModelProvider viewModelProvider,
            IDynamicOnboardingStateManager dynamicOnboardingStateManager) :
            base(eventAggregator, analyticsController)
        {
            _dialogNotifier = dialogNotifier;
            _vpnConnectionManager = vpnConnectionManager;
            _dialogSettingsRepository = dialogSettingsRepository;

            OpenAppCommand = new RelayCommand(OpenApp);
            HomeViewModel = homeViewModel;
            Unpersonalized = unpersonalized;
            Personalization = personalization;
            CustomFeatureControl = customFeatureControl;
            VpnConnectionControl = vpnConnectionControl;
            _dynamicOnboardingStateManager = dynamicOnboardingStateManager;

            // Both children are built in their tray-pop-up variant, so they are distinct from the
            // main window's instances.
            RecentLocations = viewModelProvider.GetForView<RecentLocationsViewModel>(true);
            ConnectionMetrics = connectionMetricsFactory.Invoke(isInTrayPopUp: true);
        }

        public ConnectionMetricsViewModel ConnectionMetrics { get; }
        public VpnConnectionControlViewModel VpnConnectionControl { get; }
        public RecentLocationsViewModel RecentLocations { get; }

        public UnpersonalizedViewModel Unpersonalized { get; set; }
        public PersonalizationViewModel Personalization { get; }
        public CustomFeatureControlViewModel CustomFeatureControl { get; }
        public VpnDashboardViewModel HomeViewModel { get; }

        public ICommand OpenAppCommand { get; }

        public FlowDirection FlowDirection
        {
            get => _flowDirection;
            set => Set(ref _flowDirection, value);
        }

        public bool UserIsLoggedIn
        {
            get => _userIsLoggedIn;
            private set => Set(ref _userIsLoggedIn, value);
        }

        public bool IsOnboardingActive
        {
            get => _isOnboardingActive;
            private set => Set(ref _isOnboardingActive, value);
        }

        /// <summary>
        /// This is read live from the manager and has no backing field, so it only refreshes in the
        /// UI when the handler for VpnStateChanged raises change notifications.
        /// </summary>
        public VpnState VpnState => _vpnConnectionManager.VpnState;

        /// <summary>
        /// This is true when the tunnel is up while no user is logged in.
        /// </summary>
        public bool IsConnectedManually => VpnState == VpnState.Connected && !UserIsLoggedIn;

        public object MostRecentLocation
        {
            get => _mostRecentLocation;
            private set => Set(ref _mostRecentLocation, value);
        }

        public bool UpdateIsAvailable
        {
            get => _updateIsAvailable;
            private set => Set(ref _updateIsAvailable, value);
        }

        /// <summary>
        /// The flag is only ever set to true here, so once an update is announced the notice stays
        /// until this instance is recreated.
        /// </summary>
        public Task HandleAsync(ApplicationUpdateNeeded message, CancellationToken cancellationToken)
        {
            UpdateIsAvailable = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null location is ignored, so the last known location stays shown instead of being
        /// cleared.
        /// </summary>
        public Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
        {
            if (message.Location is null)
            {
                return Task.CompletedTask;
            }

            MostRecentLocation = message.Location;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The location is re-raised so bindings re-read its localized text. The flow direction
        /// follows the new culture, so right-to-left languages mirror the pop-up.
        /// </summary>
        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            LocalizeMostRecentLocation();
            FlowDirection = message.Culture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            return Task.CompletedTask;
        }

        public Task HandleAsync(MostRecentLocationChangedEventArgs message, CancellationToken cancellationToken)
        {
            MostRecentLocation = message.Location;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The personalization screen and the custom feature control are mutually exclusive, so
        /// showing one hides the other.
        /// </summary>
        public Task HandleAsync(ShowPersonalizationScreenMessage message, CancellationToken cancellationToken)
        {
            Personalization.IsVisible = message.Show;
            CustomFeatureControl.IsVisible = !message.Show;
            return Task.CompletedTask;
        }

        public Task HandleAsync(ShowUnpersonalizedScreenMessage message, CancellationToken cancellationToken)
        {
            Unpersonalized.IsVisible = message.IsVisible;
            CustomFeatureControl.IsVisible = !message.IsVisible;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Logging in always brings the feature control back, whatever a personalization message
        /// set earlier.
        /// </summary>
        public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            UserIsLoggedIn = true;
            CustomFeatureControl.IsVisible = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            UserIsLoggedIn = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Both properties are derived from the manager's state, so both must be re-announced on
        /// every state change.
        /// </summary>
        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            NotifyOfPropertyChange(nameof(VpnState));
            NotifyOfPropertyChange(nameof(IsConnectedManually));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The pop-up counts as open only while the screen is active.
        /// </summary>
        public bool IsOpen() => IsActive;

        /// <summary>
        /// Quit application and show background dialog if it's not disabled before.
        /// </summary>
        public async Task Quit()
        {

            // The main window is brought forward first, so any quit dialog appears in front of the
            // user.
            AppSingleInstance.FireBringToFront();

            // Order of checks: the background-service warning comes first when it is enabled.
            // Otherwise the app quits at once if the VPN is disconnected, and else the user is
            // asked to confirm disconnecting.
            if (!await _dialogSettingsRepository.GetIsBackgroundServiceWarningDisabled())
            {
                await QuitWithBackgroundServiceWarning();
                return;
            }

            if (_vpnConnectionManager.VpnState == VpnState.Disconnected)
            {
                await PublishApplicationShutdownRequested();
                return;
            }

            // This dialog is async void and is not awaited, so Quit returns before the user
            // answers.
            ShowTurnOffVpnWarning();
        }

        public async Task ConnectTo(Location location)
        {
            await HomeViewModel.ConnectTo(location, ConnectionChangeIntent.TrayPopup);
        }

        public async Task OpenLogInScreen()
        {
            await EventAggregator.PublishOnUIThreadAsync(new ShowLoginMessage());
            AppSingleInstance.FireBringToFront();
        }

        public void OpenApp()
        {
            AnalyticsController.TriggerEvent("TrayPopUp", nameof(OpenApp)).Forget();
            AppSingleInstance.FireBringToFront();
        }

        /// <summary>
        /// The onboarding flag is re-read each time the pop-up activates, because no message
        /// updates it.
        /// </summary>
        internal override Task ActivateAsync()
        {
            IsOnboardingActive = _dynamicOnboardingStateManager.IsOnboardingActive;

            return Task.CompletedTask;
        }

        private void LocalizeMostRecentLocation()
        {
            NotifyOfPropertyChange(nameof(MostRecentLocation));
        }

        /// <summary>
        /// After the background-service dialog, the same VPN-state split applies as in Quit.
        /// Quitting while connected still passes through the disconnect warning.
        /// </summary>
        private async Task QuitWithBackgroundServiceWarning()
        {
            if (_vpnConnectionManager.VpnState == VpnState.Disconnected)
            {
                await ShowBackgroundServiceWarning(async () => await PublishApplicationShutdownRequested());
            }
            else
            {
                await ShowBackgroundServiceWarning(ShowTurnOffVpnWarning);
            }
        }

        private async Task ShowBackgroundServiceWarning(Action onPressed)
        {
            await _dialogNotifier.Show<BackgroundServiceRunningViewModel>(ProductType.General, onPressed);
        }

        private async void ShowTurnOffVpnWarning()
        {
            // Shutdown is only published when the primary action is pressed. Dismissing the dialog
            // leaves the app running.
            await _dialogNotifier.Show(ProductType.General, new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = Texts.QuestionScreen_HeaderText_DisconnectOnQuit,
                Description = Texts.QuestionScreen_DetailsText_DisconnectOnQuit,
                PrimaryAction = (Texts.QuestionScreen_ButtonText_DisconnectOnQuit, async () => await PublishApplicationShutdownRequested()),
                Analytics = new AnalyticsDetails { Label = "DisconnectOnQuit" },
                DialogContext = new OnboardingDialogContext()
            });
        }

        private async Task PublishApplicationShutdownRequested()
        {
            // The reason TrayPopUp tells shutdown handlers where the quit came from.
            await PublishMessageSilently(new ApplicationShutdownRequested { Reason = ShutdownReason.TrayPopUp });
        }
    }
}
