/*
 * Runs the locations step of VPN onboarding. On activation it reports the locations_explanation
 * screen and asks the service to start listening for locations connection events. A timeout, or a
 * call to Next, moves to the next screen. A closed last dialog, or a connection followed by a
 * configured delay, moves to the last screen, and this path always marks earlier screens complete.
 * Each navigation stops the service's listening before publishing its screen message. A started
 * connection is forwarded to the view as a plain event and then reported to analytics.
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
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

public class VpnLocationsViewModel : AppScreen,
    IHandle<WindowSizeChanged>,
    IHandle<ConnectionTimeOut>,
    IHandle<ConnectionStarted>,
    IHandle<LastDialogClosed>,
    IHandle<VpnConnected>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnOnboardingService _vpnOnboardingService;
    private readonly IScheduler _scheduler;
    private readonly VpnOnboardingOptions _options;

    public VpnLocationsViewModel(IEventAggregator eventAggregator,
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


    public event EventHandler ConnectionStarted;

    public event EventHandler WindowSizeChanged;

    public Task HandleAsync(ConnectionStarted message, CancellationToken cancellationToken)
    {
        OnConnectionStarted();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(ConnectionTimeOut message, CancellationToken cancellationToken)
    {
        // A timeout advances one screen, the same as Next.
        await OpenNextScreen();
    }

    public async Task HandleAsync(LastDialogClosed message, CancellationToken cancellationToken)
    {
        // OpenLastScreen here always passes true, so closing the dialog also completes earlier
        // screens.
        await OpenLastScreen();
    }

    public Task HandleAsync(VpnConnected message, CancellationToken cancellationToken)
    {
        // The handler returns at once, and the jump runs after _options.DelayAfterVpnConnected.
        // Each VpnConnected message schedules one jump.
        _scheduler.ExecuteAfter(_options.DelayAfterVpnConnected, async () => await OpenLastScreen());
        return Task.CompletedTask;
    }

    public Task HandleAsync(WindowSizeChanged message, CancellationToken cancellationToken)
    {
        WindowSizeChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public async Task Next()
    {
        await OpenNextScreen();
    }

    internal override async Task ActivateAsync()
    {
        SendVpnConnectionsScreenEvent("locations_explanation");
        await _vpnOnboardingService.StartListeningForVpnLocationsConnectionEvents();
    }

    private async Task OpenNextScreen()
    {
        // Listening stops before NextScreen is published, the same order used by OpenLastScreen.
        _vpnOnboardingService.StopListeningForEvents();
        await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
    }

    private void OnConnectionStarted()
    {
        // The view event is raised before the analytics event here.
        ConnectionStarted?.Invoke(this, EventArgs.Empty);
        SendVpnConnectionsScreenEvent("first_connection__locations_list");
    }

    private async Task OpenLastScreen()
    {
        _vpnOnboardingService.StopListeningForEvents();
        await _eventAggregator.PublishOnUIThreadAsync(new LastScreen
        {
            CompletePreviousScreens = true
        });
    }

    private void SendVpnConnectionsScreenEvent(string label)
    {
        // The analytics task goes to Forget and is not awaited.
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "vpn_connections_screen",
            Label = label
        }).Forget();
    }
}
