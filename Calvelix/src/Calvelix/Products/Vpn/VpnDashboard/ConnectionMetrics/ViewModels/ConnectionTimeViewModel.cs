/*
 * Exposes the connection time shown on the dashboard, refreshed once a second while the VPN is
 * connected. State events and initialization start or stop a repeating scheduler, and each tick
 * reads the duration provider and truncates the result to whole seconds. Pause and state events
 * raise a change for the visibility flag so the view re-reads it. A new session stops the timer
 * and resets the shown value to zero.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Products.Vpn.ConnectionDuration;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Products.Vpn.VpnDashboard.ConnectionMetrics.ViewModels;

public class ConnectionTimeViewModel : AppScreen, IHandle<VpnSessionStarting>, IHandle<VpnStateChanged>, IHandle<PauseVpnState>
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IVpnConnectionDuration _vpnConnectionDuration;
    private readonly IScheduler _connectionDurationTimer;

    private TimeSpan _connectionDuration;

    public ConnectionTimeViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IVpnConnectionManager vpnConnectionManager,
        IVpnConnectionDuration vpnConnectionDuration,
        IScheduler connectionDurationTimer)
        : base(eventAggregator, analyticsController)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _vpnConnectionDuration = vpnConnectionDuration;
        _connectionDurationTimer = connectionDurationTimer;
    }

    public TimeSpan ConnectionDuration
    {
        get => _connectionDuration;
        private set => Set(ref _connectionDuration, value);
    }

    /// <summary>
    /// Visible only when pausing is disabled and the state is Connected. Both values are read from
    /// the connection manager on every access, which is why the pause and state handlers raise a
    /// change notification for this property.
    /// </summary>
    public bool IsConnectionTimeVisible => _vpnConnectionManager.PauseVpnState == PauseStates.Disabled && _vpnConnectionManager.VpnState == VpnState.Connected;

    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(IsConnectionTimeVisible));
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnSessionStarting message, CancellationToken cancellationToken)
    {
        _connectionDurationTimer.Stop();
        ConnectionDuration = TimeSpan.Zero;
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        AdjustConnectionTimeTimer(message.State);
        NotifyOfPropertyChange(nameof(IsConnectionTimeVisible));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Applies the manager's current state, so the timer runs if the VPN was already connected
    /// before this screen received any state event.
    /// </summary>
    internal override Task InitializeAsync()
    {
        AdjustConnectionTimeTimer(_vpnConnectionManager.VpnState);
        NotifyOfPropertyChange(nameof(IsConnectionTimeVisible));
        return Task.CompletedTask;
    }

    private void AdjustConnectionTimeTimer(VpnState state)
    {
        switch (state)
        {
            case VpnState.Connected:
                _connectionDurationTimer.ExecuteRepeatedly(TimeSpan.FromSeconds(1), RefreshConnectionDuration);
                break;
            default:
                _connectionDurationTimer.Stop();
                break;
        }
    }

    private async Task RefreshConnectionDuration(CancellationToken obj)
    {
        var tick = await _vpnConnectionDuration.GetCurrentConnectionDuration();
        // Dropping the fraction keeps the displayed value in whole seconds; for example, 65.8 s
        // becomes 65 s.
        ConnectionDuration = TimeSpan.FromSeconds((int)tick.TotalSeconds);
    }
}
