/*
 * Drives the navigation sidebar: it tracks which section is highlighted, which product badges
 * show, the VPN state and whether the beta feedback entry is visible. Button commands ask the app
 * navigator to switch routers. The highlighted section itself changes only when an
 * ActiveRouterChanging message arrives, not when a button is pressed. Badge and VPN updates come
 * in through the event aggregator as BadgeStatusChanged and VpnStateChanged messages, and each is
 * copied into a bindable property.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Common.Badge.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Features.PublicBetaTesting.ViewModels;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using Calvelix.Sidebar.Events;

namespace Calvelix.Sidebar
{
    /// <summary>
    /// Each handled message type maps to one HandleAsync overload below, and each overload only
    /// updates bindable state or republishes.
    /// </summary>
    public class SidebarViewModel : AppScreen,
        IHandle<VpnStateChanged>,
        IHandle<BadgeStatusChanged>,
        IHandle<ActiveRouterChanging>
    {
        private readonly IBetaVersionProvider _betaVersionProvider;
        private readonly IAppNavigator _appNavigator;
        private SidebarWindows _activeWindow;
        private bool _isVpnBadgeNotificationVisible;
        private bool _isAntivirusNotificationBadgeVisible;
        private bool _isSettingBadgeNotificationVisible;
        private bool _isAlternativeIdBadgeNotificationVisible;
        private bool _isSearchBadgeNotificationVisible;
        private bool _isAlertBadgeNotificationVisible;
        private bool _isBetaTestingFeedbackVisible;
        /// <summary>
        /// Stays Disconnected until the first VpnStateChanged message arrives.
        /// </summary>
        private VpnState _vpnState = VpnState.Disconnected;

        public SidebarViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IBetaVersionProvider betaVersionProvider,
            IAppNavigator appNavigator)
            : base(eventAggregator, analyticsController)
        {
            _betaVersionProvider = betaVersionProvider;
            _appNavigator = appNavigator;
            // Every command's can-execute check returns true, so the buttons stay enabled, even
            // while a navigation is still running.
            ShowMainScreenCommand = new AsyncRelayCommand(ShowMainScreen, () => true);
            ShowCalvelixSearchScreenCommand = new AsyncRelayCommand(ShowCalvelixSearchScreen, () => true);
            ShowCalvelixAlertScreenCommand = new AsyncRelayCommand(ShowCalvelixAlertScreen, () => true);
            ShowTelleRenScreenCommand = new AsyncRelayCommand(ShowTelleRenScreen, () => true);
            ShowCalvelixAlternativeIdScreenCommand = new AsyncRelayCommand(ShowCalvelixAlternativeIdScreen, () => true);
            ShowSettingsScreenCommand = new AsyncRelayCommand(ShowSettingsScreen, () => true);
            ShowReportScreenCommand = new AsyncRelayCommand(ShowReportScreen, () => true);
        }

        public VpnState VpnState
        {
            get => _vpnState;
            private set { Set(ref _vpnState, value); }
        }

        public SidebarWindows ActiveWindow
        {
            get => _activeWindow;
            set
            {
                // Set only raises PropertyChanged when the value differs, which is why the router
                // handler also notifies explicitly.
                Set(ref _activeWindow, value);
            }
        }

        public bool IsAlternativeIdBadgeNotificationVisible
        {
            get => _isAlternativeIdBadgeNotificationVisible;
            set { Set(ref _isAlternativeIdBadgeNotificationVisible, value); }
        }

        public bool IsVpnBadgeNotificationVisible
        {
            get => _isVpnBadgeNotificationVisible;
            set { Set(ref _isVpnBadgeNotificationVisible, value); }
        }

        public bool IsAntivirusNotificationBadgeVisible
        {
            get =>
                _isAntivirusNotificationBadgeVisible;
            set { Set(ref _isAntivirusNotificationBadgeVisible, value); }
        }

        public bool IsSettingBadgeNotificationVisible
        {
            get => _isSettingBadgeNotificationVisible;
            set { Set(ref _isSettingBadgeNotificationVisible, value); }
        }


        public bool IsAlertBadgeNotificationVisible
        {
            get => _isAlertBadgeNotificationVisible;
            set { Set(ref _isAlertBadgeNotificationVisible, value); }
        }
        public bool IsSearchBadgeNotificationVisible
        {
            get => _isSearchBadgeNotificationVisible;
            set { Set(ref _isSearchBadgeNotificationVisible, value); }
        }

        public bool IsBetaTestingFeedbackVisible
        {
            get => _isBetaTestingFeedbackVisible;
            set { Set(ref _isBetaTestingFeedbackVisible, value); }
        }

        public AsyncRelayCommand ShowMainScreenCommand { get; set; }
        public AsyncRelayCommand ShowCalvelixSearchScreenCommand { get; set; }
        public AsyncRelayCommand ShowCalvelixAlertScreenCommand { get; set; }
        public AsyncRelayCommand ShowTelleRenScreenCommand { get; set; }
        public AsyncRelayCommand ShowCalvelixAlternativeIdScreenCommand { get; set; }
        public AsyncRelayCommand ShowSettingsScreenCommand { get; set; }
        public AsyncRelayCommand ShowReportScreenCommand { get; set; }

        public async Task HandleAsync(ActiveRouterChanging message, CancellationToken cancellationToken)
        {
            // Maps the incoming router to a sidebar section. Global clears the highlight to None.
            // A router type not listed here, such as Modal, keeps the current section. For
            // example, with Settings highlighted, a Modal router change leaves Settings
            // highlighted.
            ActiveWindow = message.RouterType switch
            {
                RouterType.Vpn => SidebarWindows.Vpn,
                RouterType.AntivirusMain => SidebarWindows.Antivirus,
                RouterType.Alert => SidebarWindows.Alert,
                RouterType.Search => SidebarWindows.Search,
                RouterType.AlternativeId => SidebarWindows.AlternativeId,
                RouterType.Settings => SidebarWindows.Settings,
                RouterType.Global => SidebarWindows.None,
                _ => ActiveWindow
            };
            // Forces a change notification even when the mapped section equals the previous one,
            // because Set above skips equal values.
            NotifyOfPropertyChange(nameof(ActiveWindow));
            // Publishes the resolved section, which may be unchanged, so listeners get a
            // SidebarChanged for every router change.
            await PublishMessageSilently(new SidebarChanged(ActiveWindow));
        }

        public Task HandleAsync(BadgeStatusChanged message, CancellationToken cancellationToken)
        {
            // Each product sets only its own badge flag from IsActive. A product type not listed
            // leaves every badge untouched.
            switch (message.Product)
            {
                case ProductType.Vpn:
                    IsVpnBadgeNotificationVisible = message.IsActive;
                    break;
                case ProductType.Antivirus:
                    IsAntivirusNotificationBadgeVisible = message.IsActive;
                    break;
                case ProductType.AlternativeId:
                    IsAlternativeIdBadgeNotificationVisible = message.IsActive;
                    break;
                case ProductType.Settings:
                    IsSettingBadgeNotificationVisible = message.IsActive;
                    break;
                case ProductType.Alert:
                    IsAlertBadgeNotificationVisible = message.IsActive;
                    break;
                case ProductType.Search:
                    IsSearchBadgeNotificationVisible = message.IsActive;
                    break;
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // The sidebar keeps no VPN logic of its own. It mirrors whatever state the message
            // carries.
            VpnState = message.State;
            return Task.CompletedTask;
        }

        internal override Task InitializeAsync()
        {
            // Beta visibility is read once during initialization and is not refreshed later.
            IsBetaTestingFeedbackVisible = _betaVersionProvider.IsBetaVersion();
            return Task.CompletedTask;
        }

        private async Task ShowMainScreen()
        {
            // The main screen is the Vpn router, which the router handler maps back to the Vpn
            // section.
            await _appNavigator.GoToRouter(RouterType.Vpn);
        }

        private async Task ShowCalvelixSearchScreen()
        {
            await _appNavigator.GoToRouter(RouterType.Search);
        }

        private async Task ShowCalvelixAlertScreen()
        {
            await _appNavigator.GoToRouter(RouterType.Alert);
        }

        private async Task ShowTelleRenScreen()
        {
            // Navigates to the AntivirusMain router, which the router handler maps to the
            // Antivirus section.
            await _appNavigator.GoToRouter(RouterType.AntivirusMain);
        }

        private async Task ShowCalvelixAlternativeIdScreen()
        {
            await _appNavigator.GoToRouter(RouterType.AlternativeId);
        }

        private async Task ShowSettingsScreen()
        {
            await _appNavigator.GoToRouter(RouterType.Settings);
        }

        private async Task ShowReportScreen()
        {
            // Opens feedback as a modal screen rather than switching routers. Modal falls through
            // to the default case, so the highlighted section stays put.
            await _appNavigator.OpenScreen<BetaTestingFeedbackViewModel>(RouterType.Modal);
        }
    }
}
