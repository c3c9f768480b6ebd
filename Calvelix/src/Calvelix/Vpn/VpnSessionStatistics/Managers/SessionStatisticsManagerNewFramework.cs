/*
 * Keeps stored connection, disconnect and session counts from connection events. The constructor
 * subscribes to VpnConnectionStateChanged twice, one stream for Connected and one for
 * Disconnected, and Dispose ends both subscriptions. Separately, each VpnConnectionFinished
 * message adds one session. Disconnects are counted only when the VPN is neither paused nor
 * pausing and the change intent is Home or TrayPopup.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.Reactive;
using VpnState = Calvelix.ServiceContracts.VPN.Models.VpnState;

namespace Calvelix.VPN.VpnSessionStatistics.Managers;

public class SessionStatisticsManagerNewFramework : IDisposable, IHandle<VpnConnectionFinished>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ISettingsStorage _settingsStorage;
    private readonly IDisposable _connectedCountSubscription;
    private readonly IDisposable _disconnectedCountSubscription;
    
    public SessionStatisticsManagerNewFramework(IEventAggregator eventAggregator, IVpnConnectionManager vpnConnectionManager, ISettingsStorage settingsStorage)
    {
        _eventAggregator = eventAggregator;
        _vpnConnectionManager = vpnConnectionManager;
        _settingsStorage = settingsStorage;

        _connectedCountSubscription = CreateConnectedCountSubscription();
        _disconnectedCountSubscription = CreateDisconnectedCountSubscription();
    }

    public void Dispose()
    {
        _connectedCountSubscription.Dispose();
        _disconnectedCountSubscription.Dispose();
    }

    public async Task HandleAsync(VpnConnectionFinished message, CancellationToken cancellationToken)
    {
        // Unlike the disconnect count, sessions are counted with no check on pause state or
        // intent.
        await _settingsStorage.IncreaseTotalSessionsCount();
    }

    private IDisposable CreateConnectedCountSubscription()
    {
        // Filtering happens before de-duplication, so only consecutive Connected events with the
        // same ConnectionId collapse into one count: ids A, A, B, A add three.
        return _eventAggregator.Observe<VpnConnectionStateChanged>()
            .Where(a => a.NewState == VpnState.Connected)
            .DistinctUntilChanged(a => a.ConnectionId)
            .SubscribeSafeAsync(a => IncreaseConnectedCount());
    }

    private IDisposable CreateDisconnectedCountSubscription()
    {
        // The pause check reads the manager's current state as each event passes the filter, and
        // de-duplication only compares events that passed it.
        return _eventAggregator.Observe<VpnConnectionStateChanged>()
            .Where(a => a.NewState == VpnState.Disconnected && VpnIsNotPaused())
            .DistinctUntilChanged(a => a.ConnectionId)
            .SubscribeSafeAsync(IncreaseDisconnectedCount);
    }

    private bool VpnIsNotPaused()
    {
        var pausedVpn = _vpnConnectionManager.PauseVpnState is PauseStates.Paused or PauseStates.Pausing;
        return !pausedVpn;
    }

    private async Task IncreaseConnectedCount()
    {
        await _settingsStorage.IncreaseTotalConnectionCount();
    }

    private async Task IncreaseDisconnectedCount(VpnConnectionStateChanged stateChanged)
    {
        // Disconnects with any other intent pass the stream filters but leave the count unchanged,
        // and they still take part in de-duplication by ConnectionId.
        if (stateChanged.ConnectionChangeIntent is ConnectionChangeIntent.Home or ConnectionChangeIntent.TrayPopup)
        {
            await _settingsStorage.IncreaseTotalDisconnectCount();
        }
    }
}
