/*
 * Tracks whether the VPN is connected during the dashboard step of onboarding. Activation
 * publishes StartVpnOnboarding, reads the service's connection state, starts the service's
 * listening and then runs base activation. A later VpnConnected message sets the flag to true.
 * Next stops listening before publishing NextScreen, and window size changes are forwarded to the
 * view as a plain event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Window.Events;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Services.Vpn;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

public class VpnDashboardViewModel : AppScreen,
    IHandle<WindowSizeChanged>,
    IHandle<VpnConnected>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnOnboardingService _vpnOnboardingService;
    private bool _isVpnConnected;

    public VpnDashboardViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IVpnOnboardingService vpnOnboardingService) : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _vpnOnboardingService = vpnOnboardingService;
    }

    public event EventHandler WindowSizeChanged;

    public bool IsVpnConnected
    {
        get => _isVpnConnected;
        set => Set(ref _isVpnConnected, value);
    }

    public Task HandleAsync(VpnConnected message, CancellationToken cancellationToken)
    {
        // Only ever set to true here. Nothing in this class clears it until the next activation
        // re-reads the service.
        IsVpnConnected = true;
        return Task.CompletedTask;
    }

    public Task HandleAsync(WindowSizeChanged message, CancellationToken cancellationToken)
    {
        WindowSizeChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public async Task Next()
    {
        _vpnOnboardingService.StopListeningForEvents();
        await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
    }

    internal override async Task ActivateAsync()
    {
        // StartVpnOnboarding is awaited before the connection state is read and listening starts.
        await _eventAggregator.PublishOnUIThreadAsync(new StartVpnOnboarding());
        IsVpnConnected = _vpnOnboardingService.IsVpnConnected;
        _vpnOnboardingService.StartListeningForEvents();
        await base.ActivateAsync();
    }
}
