/*
 * Watches VPN state changes and, while connected, checks network reachability on a schedule and
 * reports operating-system network address changes as events. A Connected state starts a repeating
 * check at the configured interval and attaches a NetworkChange.NetworkAddressChanged handler; a
 * Disconnected state stops the scheduler and detaches that handler. Each check pings the
 * configured hosts, falls back to HTTP pings only when that fails, and publishes a
 * VpnConnectionNetworkChecked event with start and finish times. Other states leave the current
 * schedule and handler as they are.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using FluentResults;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;

namespace Calvelix.Service.Features.VpnConnection.Observers;

[SuppressMessage( "ReSharper", "UnusedType.Global" )]
public class VpnConnectionNetworkObserver : 
        IHandle<VpnConnectionStateChanged>
{

    private readonly IScheduler _scheduler;
    private readonly IEventAggregator _eventAggregator;
    private readonly INetworkPinger _networkPing;
    private readonly ITimeProvider _timeProvider;
    private readonly VpnConnectionNetworkOptions _options;
    private readonly IHttpPinger _httpPinger;

    public VpnConnectionNetworkObserver(
            IScheduler timerAdapter,
            IEventAggregator eventAggregator,
            INetworkPinger networkPing,
            ITimeProvider timeProvider,
            VpnConnectionNetworkOptions options,
            IHttpPinger httpPinger )
    {
        _scheduler = timerAdapter;
        _eventAggregator = eventAggregator;
        _networkPing = networkPing;
        _timeProvider = timeProvider;
        _options = options;
        _httpPinger = httpPinger;
        _eventAggregator.Subscribe( this, true );
    }

    public Task HandleAsync( VpnConnectionStateChanged message, CancellationToken cancellationToken )
    {
        if ( message.NewState == VpnState.Connected )
        {
            _scheduler.ExecuteOnStartAndRepeatedly( 
                    _options.NetworkCheckInterval, 
                    NotifyOfNetworkAvailability );
            // Removing before adding keeps a single handler attached when Connected arrives more
            // than once; removing a handler that is not attached does nothing.
            NetworkChange.NetworkAddressChanged -= NotifyNetworkChanged;
            NetworkChange.NetworkAddressChanged += NotifyNetworkChanged;
            return Task.CompletedTask;
        }

        if ( message.NewState == VpnState.Disconnected )
        {
            _scheduler.Stop();
            NetworkChange.NetworkAddressChanged -= NotifyNetworkChanged;
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// The publish task is passed to Forget rather than awaited, so the operating-system event
    /// handler returns at once.
    /// </summary>
    private void NotifyNetworkChanged( object? sender, EventArgs e ) => _eventAggregator.PublishAsync( new VpnConnectionNetworkChanged() ).Forget();

    private async Task NotifyOfNetworkAvailability( CancellationToken cancellationToken )
    {
        // Timestamps taken on either side of the check let the event show how long the ping round
        // took.
        var triedAt = _timeProvider.NowUtcWithOffset();
        var isAvailable = await CheckNetwork();
        var receivedAt = _timeProvider.NowUtcWithOffset();
        // A check cancelled while pinging publishes nothing, so no result is reported after
        // cancellation.
        if ( cancellationToken.IsCancellationRequested )
            return;
            
        await _eventAggregator.PublishAsync ( new VpnConnectionNetworkChecked
        {
            StartedAt = triedAt, 
            FinishedAt = receivedAt,
            IsAvailable = isAvailable
        } );
        return;

        async Task<bool> CheckNetwork()
        {
            var pingResult = await _networkPing.PingMultipleAsync( _options.NetworkCheckHosts,
                    _options.NetworkCheckSinglePingTimeout,
                    cancellationToken );
            if ( pingResult.IsFailed )
            {
                var httpResult = await _httpPinger.PingMultipleAsync( 
                        _options.HttpNetworkCheckHosts,
                        cancellationToken );
                // The HTTP result replaces the failed ping result, so the outcome then rests on
                // the HTTP check alone.
                pingResult = httpResult;
            }
            return pingResult.IsSuccess;
        }
    }

}
