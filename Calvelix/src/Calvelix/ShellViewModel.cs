/*
 * Hosts the main window's screens and reacts to app-wide messages. The constructor creates the
 * global router with this object as host, and the router's open and close callbacks add, wrap and
 * remove screens in this conductor's item collection. The message handlers either open screens
 * through the app navigator or set bindable properties such as FlowDirection, IsConnected,
 * IsOverlayVisible and KeyboardNavigation. The shell also computes the window's first size and
 * position from stored settings, falling back to defaults and an on-screen corner. It then saves
 * size, position and maximized state back to settings storage as the window changes.
 */
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Application.Initialization;
using System.Dynamic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Dialogs.ChangeLog;
using Calvelix.LoginWithCode.Messages;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs.Messages;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Updates.Events;
using Calvelix.Features.ManualConnect.Messages;
using Calvelix.Features.ManualConnect.ViewModels;
using Calvelix.Locations.Messages;
using Calvelix.Locations.ViewModels;
using Calvelix.Notifications.HomeNotifications.Messages;
using Calvelix.OverlayOnboarding.UI.Base;
using Calvelix.Routing;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.TrayPopUp.ViewModels;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Windows.Analytics;
using LanguageChanged = Calvelix.Domain.Settings.Events.LanguageChanged;
using RegisterAccountViewModel = Calvelix.Anonymous.Authentication.ViewModels.RegisterAccountViewModel;
using TwoFactorAuthenticationViewModel = Calvelix.Anonymous.Authentication.ViewModels.TwoFactorAuthenticationViewModel;

namespace Calvelix
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Shell;
    using Caliburn.Micro;
    using LoginWithCode.ViewModels;
    using Domain.Authentication.Events;
    using Domain.VPN;
    using Domain.VPN.Events;
    using Anonymous.Start.ViewModels;
    using Sidebar;

    using Domain.Analytics;
    using Common.Messages;

    using Dialogs.ChangeLog.Models;
    using Common.Models;

    using Routing.Models;

    using Routing.Events;

    using Domain.Settings;

    using Common.NavigationScreens.Models;
    using Common.NavigationScreens.ViewModels;
    using Common.Notifications.BannerNotifications.ViewModels;
    using Common.Notifications.Dialogs.Notifiers;
    using Domain.Updates.Events;
    using Domain.Window;
    using Features.DynamicOnboarding.ViewModels;
    using Features.Messages;
    using Notifications.HomeNotifications.Messages;
    using Common.Shutdown.Messages;
    using Common.Updates.Managers;
    using Application;
    using Utilities;
    using Utilities.AppVersion;
    using Utilities.AppVersion.Models;
    using System.Windows.Input;

    /// <summary>
    /// Conductor of Screen items where one is active at a time; routed screens, or navigation
    /// wrappers around them, become its active item through ActivateItemAsync.
    /// </summary>
    public sealed class ShellViewModel : Conductor<Screen>.Collection.OneActive,
    IHandle<UserLoggedIn>,
    IHandle<UserLoggedOut>,
    IHandle<VpnStateChanged>,
    IHandle<LanguageChanged>,
    IHandle<ShowLoginMessage>,
    IHandle<ShowTwoFactorAuthenticationScreen>,
    IHandle<ShowUpdateModalMessage>,
      IHandle<ShowOverlayMessage>,
    IHandle<ShowLoginCodeDisplayMessage>,
    IHandle<ApplicationUpdateNeeded>,
    IHandle<ShowManualConnectedMessage>,
    IHandle<ShowConnectionCreatedMessage>,
    IHandle<ShowRegisterAccountScreen>,
    IHandle<ShowCalvelixOneFeatureMessage>,
    IHandle<StartOnboarding>,
    IHandle<StartOnboardingSurvey>,
    IHandle<EndOnboardingSurvey>,
    IHandle<EndOnboarding>,
    IHandle<ActiveRouterChanging>
  {
    private readonly IAnalyticsController _analyticsController;
    private readonly IAppUpdateManager _appUpdateManager;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IEventAggregator _eventAggregator;
    private readonly MultiHopLocationCreatedViewModel.Factory _multiHopLocationCreatedFactory;
    private readonly RegisterAccountViewModel.Factory _registerAccountFactory;
    private readonly IRouter _router;
    private readonly SettingsStorage _settingsStorage;
    private readonly TwoFactorAuthenticationViewModel.Factory _twoFactorAuthenticationFactory;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IWindowsVersionProvider _windowsVersionProvider;
    private readonly IAppVersionProvider _appVersionProvider;
    private readonly IAppNavigator _appNavigator;
    private readonly IGlobalRouter _globalRouter;
    /// <summary>
    /// Read once when the view model is constructed, from AppSingleInstance.IsActive; the private
    /// setter is never used in this class, so the value stays fixed afterwards.
    /// </summary>
    public bool InitialShowInTaskBar { get; private set; } = AppSingleInstance.IsActive;
      private OnboardingViewModel _onboardingViewModel;
      private FlowDirection _flowDirection;
      private bool _isUserLoggedIn;
      private bool _isOverlayVisible;
      private bool _isConnected;
      /// <summary>
      /// Left at the enum's default value, which is KeyboardNavigationMode.Continue, the same mode
      /// that EnableKeyboardNavigation sets.
      /// </summary>
      private KeyboardNavigationMode _keyboardNavigation;

      public ShellViewModel(SettingsStorage settingsStorage,
            TrayPopUpViewModel notifyIconViewModel,
            SidebarViewModel sidebar,
            IDialogNotifier dialogNotifier,
            IAnalyticsController analyticsController,
            IAppUpdateManager appUpdateManager,
            ToastNotificationsMainViewModel toastNotificationsMainViewModel,
            BannerNotificationsMainViewModel bannerNotificationsMainViewModel,
            IViewModelProvider viewModelProvider,
            IEventAggregator eventAggregator,
            MultiHopLocationCreatedViewModel.Factory multiHopLocationCreatedFactory,
            OverlayOnboardingViewModel.Factory overlayOnboardingFactory,
            RegisterAccountViewModel.Factory registerAccountFactory,
            TwoFactorAuthenticationViewModel.Factory twoFactorAuthenticationFactory,
            IGlobalRouter globalRouter,
            IAnalyticsLogger analyticsLogger,
            IWindowsVersionProvider windowsVersionProvider,
            IAppVersionProvider appVersionProvider,
            IAppNavigator appNavigator)
      {
        _globalRouter = globalRouter;
        TrayPopUp = notifyIconViewModel;
        SideBar = sidebar;
        ToastNotificationsMainViewModel = toastNotificationsMainViewModel;
        BannerNotificationsMainViewModel = bannerNotificationsMainViewModel;
        // The factory is called twice, so the VPN and antivirus overlays are separate instances,
        // each bound to its own sidebar window.
        VpnOverlayOnboarding = overlayOnboardingFactory(SidebarWindows.Vpn);
        AntivirusOverlayOnboarding = overlayOnboardingFactory(SidebarWindows.Antivirus);
        _settingsStorage = settingsStorage;
        _viewModelProvider = viewModelProvider;
        _eventAggregator = eventAggregator;
        _registerAccountFactory = registerAccountFactory;
        _twoFactorAuthenticationFactory = twoFactorAuthenticationFactory;
        _analyticsLogger = analyticsLogger;

        // _viewModelProvider is assigned before this call, and OnScreenOpened depends on it to
        // build navigation wrappers. The third callback does nothing and returns an already
        // completed task.
        _router = globalRouter.CreateRouter(RouterType.Global,
          this,
          OnScreenOpened,
          OnScreenClosed,
          () => Task.CompletedTask);

        _dialogNotifier = dialogNotifier;
        _analyticsController = analyticsController;
        _appUpdateManager = appUpdateManager;
        _eventAggregator = eventAggregator;
        _multiHopLocationCreatedFactory = multiHopLocationCreatedFactory;
        _windowsVersionProvider = windowsVersionProvider;
        _appVersionProvider = appVersionProvider;
        _appNavigator = appNavigator;

        // Caliburn's ActivateWith ties each child's activation to this shell's activation, so the
        // sidebar, toasts, overlays and banners come alive along with the window.
        SideBar.ActivateWith(this);
        ToastNotificationsMainViewModel.ActivateWith(this);
        VpnOverlayOnboarding.ActivateWith(this);
        AntivirusOverlayOnboarding.ActivateWith(this);
        BannerNotificationsMainViewModel.ActivateWith(this);
      }

    public event EventHandler AppFocused;
    public event EventHandler AppFocusLost;
    public event EventHandler MouseEnteredWindow;
    public event EventHandler OnWindowSizeChanged;
    public event EventHandler<bool> WindowStateChanged;

    /// <summary>
    /// Checked again on every read: Bottom on Windows 11 or later, None on earlier versions.
    /// </summary>
    public NonClientFrameEdges NonClientFrameEdgesByOs =>
      _windowsVersionProvider.IsWindows11OrLater() ?
        NonClientFrameEdges.Bottom :
        NonClientFrameEdges.None;

    public WindowState InitialWindowState { get; private set; }

    public double LastNormalModeWidth { get; private set; }

    public double LastNormalModeHeight { get; private set; }

    public TrayPopUpViewModel TrayPopUp { get; }

    public SidebarViewModel SideBar { get; }

    public ToastNotificationsMainViewModel ToastNotificationsMainViewModel { get; }

    public BannerNotificationsMainViewModel BannerNotificationsMainViewModel { get; }

    public OverlayOnboardingViewModel VpnOverlayOnboarding { get; }

    public OverlayOnboardingViewModel AntivirusOverlayOnboarding { get; }

    public FlowDirection FlowDirection
    {
      get => _flowDirection;
      set => Set(ref _flowDirection, value);
    }

    public bool IsOverlayVisible
    {
      get => _isOverlayVisible;
      set => Set(ref _isOverlayVisible, value);
    }

    public bool IsConnected
    {
      get => _isConnected;
      set => Set(ref _isConnected, value);
    }

    public OnboardingViewModel OnboardingViewModel
    {
      get => _onboardingViewModel;
      set => Set(ref _onboardingViewModel, value);
    }

    public KeyboardNavigationMode KeyboardNavigation
    {
      get => _keyboardNavigation;
      set => Set(ref _keyboardNavigation, value);
    }

    /// <summary>
    /// Computed and has no backing field, so bindings only update when NotifyOfPropertyChange is
    /// raised. OnScreenOpened, the ActiveRouterChanging handler and the logout handler raise it;
    /// setting _isUserLoggedIn alone does not.
    /// </summary>
    public bool IsSidebarVisible => _isUserLoggedIn && !(ActiveItem is ModalConductorViewModel);

    /// <summary>
    /// When a feature router becomes active, the global router's active conductor view model is
    /// made the shell's active item. Changes to the global router itself are ignored, and so is the
    /// case where there is no such view model.
    /// </summary>
    public async Task HandleAsync(ActiveRouterChanging message, CancellationToken cancellationToken)
    {
      if (message.RouterType == RouterType.Global)
      {
        return;
      }

      var globalScreen = _globalRouter.GetActiveConductorViewModel();
      if (globalScreen == null)
      {
        return;
      }

      await ActivateItemAsync(globalScreen);

      NotifyOfPropertyChange(nameof(IsSidebarVisible));
    }

    public async Task HandleAsync(ApplicationUpdateNeeded message, CancellationToken cancellationToken)
    {
      // The update's title is shown as the version in the changelog dialog, and its description as
      // the changelog text.
      var model = new ChangelogDialogModel
      {
        Version = message.Title,
        Changelog = message.Description,
        ReleaseStage = message.ReleaseStage
      };

      await _dialogNotifier.Show<ChangelogDialogViewModel>(ProductType.General, model);
    }

    public Task HandleAsync(EndOnboarding message, CancellationToken cancellationToken)
    {
      // The onboarding view model is dropped so the next StartOnboarding or StartOnboardingSurvey
      // asks the provider for a fresh one, and keyboard navigation is restored.
      OnboardingViewModel = null;
      EnableKeyboardNavigation();
      return Task.CompletedTask;
    }

    public Task HandleAsync(EndOnboardingSurvey message, CancellationToken cancellationToken)
    {
      // This does the same as the EndOnboarding handler, so ending a survey and ending onboarding
      // leave the shell in the same state.
      OnboardingViewModel = null;
      EnableKeyboardNavigation();
      return Task.CompletedTask;
    }

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
      // Only the culture's reading direction is used here, for example right-to-left for a
      // right-to-left language; the text resources are not touched.
      FlowDirection = message.Culture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
      return Task.CompletedTask;
    }

    /// <summary>
    /// The antivirus notifications' buttons ask for a feature; its area's router is made active.
    /// </summary>
    public async Task HandleAsync(ShowCalvelixOneFeatureMessage message, CancellationToken cancellationToken)
    {
      // Search, Alert and AlternativeId each map to their own router, and any other feature value
      // falls back to RouterType.AntivirusMain.
      await _appNavigator.GoToRouter(message.Feature switch
      {
        OneFeature.Search => RouterType.Search,
        OneFeature.Alert => RouterType.Alert,
        OneFeature.AlternativeId => RouterType.AlternativeId,
        _ => RouterType.AntivirusMain
      });
    }

    public async Task HandleAsync(ShowConnectionCreatedMessage message, CancellationToken cancellationToken)
    {
      // Each message builds a new multi-hop screen for the message's location, and it is opened on
      // the VPN router, not on the global one.
      await _appNavigator.OpenScreen(RouterType.Vpn, _multiHopLocationCreatedFactory(message.Location));
    }

    public async Task HandleAsync(ShowLoginCodeDisplayMessage message, CancellationToken cancellationToken)
    {
      // The generic overload takes only the screen type, so the navigator obtains the login code
      // screen itself.
      await _appNavigator.OpenScreen<LoginCodeDisplayViewModel>(RouterType.Global);
    }

    public async Task HandleAsync(ShowLoginMessage message, CancellationToken cancellationToken)
    {
      await ShowStart();
    }

    public async Task HandleAsync(ShowManualConnectedMessage message, CancellationToken cancellationToken)
    {
      // ConnectionInfo is set before the screen is opened, so the data is already there when the
      // router activates the screen.
      var connectedViewModel = _viewModelProvider.GetForView<ConnectedViewModel>();
      connectedViewModel.ConnectionInfo = message.ConnectionInfo;

      await _appNavigator.OpenScreen(RouterType.Global, connectedViewModel);
    }

    public Task HandleAsync(ShowOverlayMessage message, CancellationToken cancellationToken)
    {
      // This flag also blocks AppFocused and AppFocusLost while the overlay is shown.
      IsOverlayVisible = message.IsShow;
      return Task.CompletedTask;
    }

    public async Task HandleAsync(ShowRegisterAccountScreen message, CancellationToken cancellationToken)
    {
      await _appNavigator.OpenScreen(RouterType.Global,
        _registerAccountFactory(message.EmailAddress, message.RegistrationToken, message.ExternalLogin));
    }

    public async Task HandleAsync(ShowTwoFactorAuthenticationScreen message, CancellationToken cancellationToken)
    {
      // The Tokens value takes the renew token first and the auth token second.
      await _appNavigator.OpenScreen(RouterType.Global,
        _twoFactorAuthenticationFactory(new Tokens(message.RenewToken, message.AuthToken)));
    }

    public async Task HandleAsync(ShowUpdateModalMessage message, CancellationToken cancellationToken)
    {
      // The update manager is called directly; this handler opens no dialog of its own.
      await _appUpdateManager.Update();
    }

    public async Task HandleAsync(StartOnboarding message, CancellationToken cancellationToken)
    {
      // If an onboarding or survey is already showing, the existing view model is reused instead
      // of being replaced. Keyboard navigation is switched off only after StartOnboarding
      // completes, so it stays on if that call throws.
      OnboardingViewModel ??= _viewModelProvider.GetForView<OnboardingViewModel>();
      await OnboardingViewModel.StartOnboarding(message.OnboardingProducts);
      DisableKeyboardNavigation();
    }

    public async Task HandleAsync(StartOnboardingSurvey message, CancellationToken cancellationToken)
    {
      // Works like the StartOnboarding handler: the onboarding view model is created only when
      // none exists, and keyboard navigation is disabled once the survey has started.
      OnboardingViewModel ??= _viewModelProvider.GetForView<OnboardingViewModel>();
      await OnboardingViewModel.StartOnboardingSurvey(message.Survey);
      DisableKeyboardNavigation();
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
      // Only the flag changes here, and no change notification is raised, so the sidebar becomes
      // visible on the next screen opening or router change.
      _isUserLoggedIn = true;
      return Task.CompletedTask;
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
      // The flag is cleared and the sidebar hidden before ShowStart runs, so the start screen
      // never appears next to the sidebar.
      _isUserLoggedIn = false;
      NotifyOfPropertyChange(nameof(IsSidebarVisible));
      await ShowStart();
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
      // Only VpnState.Connected gives true; every other state, including intermediate ones, gives
      // false.
      IsConnected = message.State == VpnState.Connected;
      return Task.CompletedTask;
    }

    public void TriggerAnalyticsEvent(string category, string action, string label = null)
    {
      // Forget discards the returned task, so the caller goes on without waiting for the analytics
      // call to finish.
      _analyticsController.TriggerEvent(category, action, label).Forget();
    }

    public void TriggerWindowStateChangeEvent(bool isOpen)
    {
      WindowStateChanged?.Invoke(this, isOpen);
    }

    public void TriggerMouseEnteredEvent()
    {
      MouseEnteredWindow?.Invoke(this, EventArgs.Empty);
    }

    public void TriggerAppFocusedEvent()
    {
      // Focus changes are not passed on while the overlay is visible, and AppFocusLost below
      // follows the same rule.
      if (IsOverlayVisible)
      {
        return;
      }

      AppFocused?.Invoke(this, EventArgs.Empty);
    }

    public void TriggerAppFocusLostEvent()
    {
      if (IsOverlayVisible)
      {
        return;
      }

      AppFocusLost?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Call this before the window is shown: it sets InitialWindowState and LastNormalMode size,
    /// and returns the Width, Height, Left and Top to apply to the window.
    /// </summary>
    public async Task<ExpandoObject> LoadInitialWindowPosition()
    {
      var windowParams = await GetWindowParams();
      InitialWindowState = windowParams.IsMaximized
        ? WindowState.Maximized
        : WindowState.Normal;

      return GetWindowSettings(windowParams);
    }

    public async Task SizeChanged(SizeChangedEventArgs e)
    {
      // Size changes from anything other than a Window are ignored entirely, and
      // OnWindowSizeChanged is not raised for them.
      var window = e.Source as Window;
      if (window == null)
      {
        return;
      }
      OnWindowSizeChanged?.Invoke(this, EventArgs.Empty);

      // Only sizes taken in the Normal state are stored, so maximizing does not overwrite the size
      // to restore to. The same assignment also updates LastNormalModeWidth and
      // LastNormalModeHeight.
      if (window.WindowState == WindowState.Normal)
      {
        await _settingsStorage.SaveWindowSize(LastNormalModeWidth = e.NewSize.Width,
          LastNormalModeHeight = e.NewSize.Height);
      }
    }

    public async Task StateChanged(Window sender)
    {
      // A minimized window stores false, just like a normal one, because only Maximized counts.
      await _settingsStorage.SaveIsWindowMaximized(sender.WindowState == WindowState.Maximized);
    }

    public async Task LocationChanged(Window sender)
    {
      await _settingsStorage.SaveWindowPosition(sender.Left, sender.Top);
    }

    public async Task OnApplicationHideRequested()
    {
      await _eventAggregator.PublishOnUIThreadAsync(new ApplicationHideRequested());
    }

    /// <summary>
    /// The fallback point is always computed and sits near the top-right of the primary screen with
    /// a 100 px margin. For example, a 1920 px wide screen and an 800 px wide window give (1020,
    /// 0), and the X value is clamped at 0. The method returns true only when the top-left corner
    /// lies inside the bounds of the virtual screen, which span all monitors. The left and top
    /// edges count as inside, the right and bottom edges do not, and the rest of the window is not
    /// checked.
    /// </summary>
    public static bool CheckIfCoordsOnScreen(double left, double top, double windowWidth, out Coordinates coordinatesOnScreen)
    {
      coordinatesOnScreen = new Coordinates(Math.Max(0, SystemParameters.PrimaryScreenWidth - windowWidth - 100), 0);
      return left >= SystemParameters.VirtualScreenLeft
             && left < SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth
             && top >= SystemParameters.VirtualScreenTop
             && top < SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight;
    }

    public async Task GoBack()
    {
      await _appNavigator.GoToPreviousScreen();
    }

    protected override async Task OnActivateAsync(CancellationToken token)
    {
      // Sets the starting reading direction from the current UI culture. Later language switches
      // update it through the LanguageChanged handler.
      FlowDirection = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

      await base.OnActivateAsync(token);
    }

    protected override async Task OnInitializeAsync(CancellationToken token)
    {
      DisplayName = GetAppVersionDisplay();

      // The start screen is put into its loading state and opened before AppInitialized is
      // published. If ShowStart later finds it still open, it calls FinishLoading instead of
      // rebuilding the stack.
      var startVm = _viewModelProvider.GetForView<StartViewModel>();
      startVm.StartLoading();
      await _appNavigator.OpenScreen(RouterType.Global, startVm);

      await _eventAggregator.PublishOnCurrentThreadAsync(new AppInitialized(), token);
    }

    private string GetAppVersionDisplay()
    {
      var appVersionInfo = _appVersionProvider.GetVersionInfo();
      // The suffix is added only for Beta, so the title looks like "Calvelix 2.3.1 (Beta)". The
      // revision part of the version is never shown.
      var releaseStage = appVersionInfo.ReleaseStage == ReleaseStage.Beta ? " (Beta)" : string.Empty;
      var version = appVersionInfo.Version;
      // Without the Beta suffix the title is just "Calvelix 2.3.1".
      return $"Calvelix {version.Major}.{version.Minor}.{version.Build}{releaseStage}";
    }

    private ExpandoObject GetWindowSettings(WindowParams windowParams)
    {
      // Built as an ExpandoObject with the members Width, Height, Left and Top. Width and Height
      // also become the remembered normal-mode size.
      dynamic persistedWindowSettings = new ExpandoObject();
      persistedWindowSettings.Width = LastNormalModeWidth = windowParams.Size.X;
      persistedWindowSettings.Height = LastNormalModeHeight = windowParams.Size.Y;
      // If the stored top-left corner is off every screen, for example left = -3000 when the
      // virtual screen starts at 0, the fallback corner from CheckIfCoordsOnScreen is used
      // instead.
      if (CheckIfCoordsOnScreen(windowParams.Coordinates.X, windowParams.Coordinates.Y, windowParams.Size.X, out var coordinates))
      {
        persistedWindowSettings.Left = windowParams.Coordinates.X;
        persistedWindowSettings.Top = windowParams.Coordinates.Y;
      }
      else
      {
        persistedWindowSettings.Left = coordinates.X;
        persistedWindowSettings.Top = coordinates.Y;
      }

      return persistedWindowSettings;
    }

    private async Task OnScreenOpened(OpenedEventArgs opened)
    {
      // The default case comes first but runs only when no other case matches, so any screen that
      // implements IWithHeader always gets wrapped.
      switch (opened.NewScreen)
      {
        default:
        {
            await ActivateItemAsync(opened.NewScreen);

            break;
        }

        case IWithHeader withHeader:
        {
            // The back button is shown only when the router has more than one screen stacked. A
            // footer is added only if the screen also implements IWithFooter.
            var screen = CreateGenericCustomScreen(new NavigationScreenModel
            {
              ScreenType = NavigationScreenType.Regular,
              ExitType = NavigationScreenExitType.None,
              Content = opened.NewScreen,
              IsBackButtonVisible = _router.TotalStackedScreens > 1,
              Footer = (opened.NewScreen as IWithFooter)?.FooterModel,
              Header = withHeader.HeaderModel
            });

            await ActivateItemAsync(screen);

            break;
        }
      }

      // The new active item may be a ModalConductorViewModel, which hides the sidebar, so
      // visibility is announced again after every opening.
      NotifyOfPropertyChange(nameof(IsSidebarVisible));
    }

    private NavigationScreenViewModel CreateGenericCustomScreen(NavigationScreenModel model)
    {
      return _viewModelProvider.GetForView<NavigationScreenViewModel>(model);
    }

    private async Task OnScreenClosed(ClosedEventArgs args)
    {
      // The screen is deactivated with close set to true and then removed from Items, so closed
      // screens are not kept in the conductor's collection.
      await DeactivateItemAsync(args.ClosedScreen, true);
      Items.Remove(args.ClosedScreen);
    }

    private async Task ShowStart()
    {
      // The global router is made active first, so the start flow is always shown in the global
      // area, whichever feature router was active before.
      await _globalRouter.SetActiveRouter(RouterType.Global);

      // An open start screen only finishes loading, and a manual-connect result screen is left in
      // place. Any other screen makes the router start over from a fresh StartViewModel.
      switch (_router.Opened)
      {
        case StartViewModel startViewModel:
          startViewModel.FinishLoading();
          break;
        case ConnectedViewModel:
          break;
        default:
          await _router.StartFrom<StartViewModel>();
          break;
      }
    }

    private async Task<WindowParams> GetWindowParams()
    {
      try
      {
        // Any failure while reading the stored values is logged and replaced by the default
        // position and size, not maximized, so a window can still be shown.
        return await _settingsStorage.GetInitialWindowParams();
      }
      catch (Exception e)
      {
        _analyticsLogger.Error(e);
        return new WindowParams
        {
          IsMaximized = false,
          Coordinates = UserSettings.DefaultWindowPosition,
          Size = UserSettings.DefaultWindowSize
        };
      }
    }

    private void EnableKeyboardNavigation()
    {
      // Continue is WPF's usual mode, in which focus moves into and out of the window's elements
      // with the keyboard.
      KeyboardNavigation = KeyboardNavigationMode.Continue;
    }

    private void DisableKeyboardNavigation()
    {
      // None turns off keyboard focus movement inside the shell while onboarding is shown, until
      // EnableKeyboardNavigation restores it.
      KeyboardNavigation = KeyboardNavigationMode.None;
    }
  }
}
