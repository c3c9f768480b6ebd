/*
 * Drives the quick-connect step of VPN onboarding by turning event aggregator messages into
 * navigation, analytics events and plain .NET events for the view. On activation it takes a
 * snapshot of the pause state, reports the explanation screen and asks the service to start
 * listening for first-connection events. Once the view is attached, it jumps straight to the last
 * screen, completing the earlier ones, if the VPN is already connected and not paused. Timeouts
 * and disabled pause move to the next screen. A closed last dialog, or a connection followed by a
 * configured delay, moves to the last screen. Every navigation stops the service's listening
 * before publishing the screen message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Window.Events;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services.Vpn;
using Calvelix.Locations.Messages;
using Calvelix.Notifications.HomeNotifications.Messages;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

public class VpnConnectViewModel : AppScreen,
    IHandle<WindowSizeChanged>,
    IHandle<LocationsBaseViewModelLoadedMessage>,
    IHandle<VpnDashboardViewLoadedMessage>,
    IHandle<LocationResultMessage>,
    IHandle<ConnectionTimeOut>,
    IHandle<ConnectionStarted>,
    IHandle<LastDialogClosed>,
    IHandle<VpnConnected>,
    IHandle<VpnPauseDisabled>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnOnboardingService _vpnOnboardingService;
    private readonly IScheduler _scheduler;
    private readonly VpnOnboardingOptions _options;
    /// <summary>
    /// Backs IsVpnPaused; Set raises property change when ActivateAsync copies the service's value.
    /// </summary>
    private bool _isVpnPaused;

    public VpnConnectViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IVpnOnboardingService vpnOnboardingService,
        IScheduler scheduler,
        VpnOnboardingOptions options) : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _vpnOnboardingService = vpnOnboardingService;
        _scheduler = scheduler;
        _options = options;
    }

    /// <summary>
    /// Each event is raised by the handler of the same-named aggregator message, or by the
    /// LocationResultMessage handler for LocationSelected.
    /// </summary>
    public event EventHandler ConnectionStarted;
    public event EventHandler LocationsBaseViewLoaded;
    public event EventHandler LocationSelected;
    public event EventHandler VpnDashboardLoaded;
    public event EventHandler WindowSizeChanged;

    public bool IsVpnPaused
    {
        get => _isVpnPaused;
        set => Set(ref _isVpnPaused, value);
    }

    public Task HandleAsync(ConnectionStarted message, CancellationToken cancellationToken)
    {
        OnConnectionStarted();
        return Task.CompletedTask;
    }

    /// <summary>
    /// A timeout advances one screen rather than jumping to the last.
    /// </summary>
    public async Task HandleAsync(ConnectionTimeOut message, CancellationToken cancellationToken)
    {
        await Next();
    }

    public async Task HandleAsync(LastDialogClosed message, CancellationToken cancellationToken)
    {
        // This path passes no flag, so earlier screens are not marked complete.
        await OpenLastScreen();
    }

    public Task HandleAsync(LocationResultMessage message, CancellationToken cancellationToken)
    {
        LocationSelected?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
    public Task HandleAsync(LocationsBaseViewModelLoadedMessage message, CancellationToken cancellationToken)
    {
        // Loading the locations view is reported as a change-country action, and the analytics
        // event goes out before the view event.
        SendVpnConnectionsScreenEvent("quick_connect__change_country");
        LocationsBaseViewLoaded?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnConnected message, CancellationToken cancellationToken)
    {
        // The handler returns at once and the jump runs after _options.DelayAfterVpnConnected. It
        // passes true, so earlier screens are marked complete. Each VpnConnected message schedules
        // its own jump.
        _scheduler.ExecuteAfter(_options.DelayAfterVpnConnected, async () => await OpenLastScreen(true));
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnDashboardViewLoadedMessage message, CancellationToken cancellationToken)
    {
        VpnDashboardLoaded?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnPauseDisabled message, CancellationToken cancellationToken)
    {
        await Next();
    }

    public Task HandleAsync(WindowSizeChanged message, CancellationToken cancellationToken)
    {
        WindowSizeChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public async Task Next()
    {
        // Listening is stopped before NextScreen is published, and the publish is awaited.
        _vpnOnboardingService.StopListeningForEvents();
        await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
    }

    /// <summary>
    /// Public skip that leaves earlier screens incomplete, unlike SkipAndCompleteAllExceptLast.
    /// </summary>
    public async Task SkipAllExceptLast()
    {
        await OpenLastScreen();
    }

    internal override async Task OnViewAttachedAsync()
    {
        // Checked when the view attaches, against live service values rather than the IsVpnPaused
        // snapshot.
        if (IsVpnConnectScreenShouldBeSkipped())
        {
            await SkipAndCompleteAllExceptLast();
        }
    }

    internal override async Task ActivateAsync()
    {
        // The snapshot is not refreshed later. A VpnPauseDisabled message moves on to the next
        // screen instead.
        IsVpnPaused = _vpnOnboardingService.IsVpnPaused;
        SendVpnConnectionsScreenEvent("quick_connect_explanation");
        await _vpnOnboardingService.StartListeningForVpnFirstConnectionEvents();
    }

    private async Task SkipAndCompleteAllExceptLast()
    {
        await OpenLastScreen(completePreviousScreens: true);
    }

    private async Task OpenLastScreen(bool completePreviousScreens = false)
    {
        _vpnOnboardingService.StopListeningForEvents();
        await _eventAggregator.PublishOnUIThreadAsync(new LastScreen
        {
            CompletePreviousScreens = completePreviousScreens
        });
    }

    /// <summary>
    /// Example: connected and paused gives false, so the screen stays. Connected and not paused
    /// gives true, so it is skipped.
    /// </summary>
    private bool IsVpnConnectScreenShouldBeSkipped()
    {
        return _vpnOnboardingService.IsVpnConnected && !_vpnOnboardingService.IsVpnPaused;
    }

    private void OnConnectionStarted()
    {
        // Analytics is sent before the view is notified.
        SendVpnConnectionsScreenEvent("first_connection__quick_connect");
        ConnectionStarted?.Invoke(this, EventArgs.Empty);
    }

    private void SendVpnConnectionsScreenEvent(string label)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "vpn_connections_screen",
            Label = label
        }).Forget();
    }
}
