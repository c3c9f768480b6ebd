/*
 * Checks periodically whether the network is reachable while the VPN is connected and reports each
 * result through OnNetworkCheck. A Connected state starts the scheduler, which runs a check at
 * once and then every NetworkCheckInterval. A Disconnected state stops it. Each check pings the
 * configured hosts over ICMP and falls back to HTTP pings when that fails. It then raises
 * NetworkChecked with its start and finish times and the final result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Computer;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Network.Events;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Network;

public class VpnNetworkAvailabilityObserver : IVpnNetworkAvailabilityObserver, IHandle<VpnStateChanged>
{
    private readonly IScheduler _scheduler;
    private readonly ITimeProvider _timeProvider;
    private readonly IComputerState _computerState;
    private readonly INetworkPinger _networkPinger;
    private readonly IHttpPinger _httpPinger;
    private readonly NetworkOptions _options;

    public event EventHandler<NetworkChecked>? OnNetworkCheck;

    public VpnNetworkAvailabilityObserver(
        IScheduler scheduler,
        ITimeProvider timeProvider,
        IComputerState computerState,
        INetworkPinger networkPinger,
        IHttpPinger httpPinger,
        NetworkOptions options)
    {
        _scheduler = scheduler;
        _timeProvider = timeProvider;
        _computerState = computerState;
        _networkPinger = networkPinger;
        _httpPinger = httpPinger;
        _options = options;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Any other VPN state leaves the current schedule unchanged.
        switch (message.State)
        {
            case VpnState.Connected:
                _scheduler.ExecuteOnStartAndRepeatedly(_options.NetworkCheckInterval, NotifyOfNetworkAvailability);
                break;
            case VpnState.Disconnected:
                _scheduler.Stop();
                break;
        }
        return Task.CompletedTask;
    }

    private async Task NotifyOfNetworkAvailability(CancellationToken cancellationToken)
    {
        // Runs are skipped while the computer sleeps or after cancellation, and a skipped run
        // raises no event.
        if (_computerState.IsSleeping || cancellationToken.IsCancellationRequested)
            return;
        
        var startedAt = _timeProvider.NowUtcWithOffset();
        // Relies on NetworkCheckHosts being configured, since it is passed on as non-null.
        // HttpNetworkCheckHosts is relied on in the same way below.
        var result = await _networkPinger.PingMultipleAsync(_options.NetworkCheckHosts!, _options.NetworkCheckSinglePingTimeout, cancellationToken);
        
        //if ping failed, use http to check network, to not mistakenly assume that network is unavailable if ICMP requests are blocked.
        if (result.IsFailed)
            result = await _httpPinger.PingMultipleAsync(_options.HttpNetworkCheckHosts!, cancellationToken);
        
        // FinishedAt includes the time spent on the HTTP fallback when it ran.
        var finishedAt = _timeProvider.NowUtcWithOffset();

        // A check cancelled while pinging reports nothing, so cancellation is never reported as an
        // unavailable network.
        if (cancellationToken.IsCancellationRequested)
            return;
        
        OnNetworkCheck?.Invoke(this, new NetworkChecked
        {
            StartedAt = startedAt,
            FinishedAt = finishedAt,
            IsAvailable = result.IsSuccess,
        });
    }
}
