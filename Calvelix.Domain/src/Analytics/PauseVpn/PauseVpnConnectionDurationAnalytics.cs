/*
 * Measures how long the VPN stayed connected before the user paused it, and reports that time to
 * analytics. As a Caliburn.Micro event handler, it restarts a stopwatch on every Connected state
 * change. When a Paused state arrives while the stopwatch is timing, it stops the stopwatch and
 * rounds the elapsed seconds. It then fires two events without awaiting them: a plain disconnect
 * and a location variant that passes the address and user-info flags as true and false.
 */
using Caliburn.Micro;

using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Analytics.PauseVpn;

public class PauseVpnConnectionDurationAnalytics : IHandle<PauseVpnState>, IHandle<VpnStateChanged>
{
    private readonly IAnalyticsController _analyticsController;
    private readonly Stopwatch _stopWatch = new Stopwatch();

    public PauseVpnConnectionDurationAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }


    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        // A pause with no Connected event before it is ignored, and stopping the stopwatch keeps a
        // repeated Paused message from reporting a second time.
        if (message.State == PauseStates.Paused && _stopWatch.IsRunning)
        {
            _stopWatch.Stop();
            var duration = Time.RoundDuration(_stopWatch.Elapsed.TotalSeconds);
            _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnDisconnected, EventsParameters.VpnEvents.ConnectionChangeIntent.Pause, duration).Forget();
            _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnDisconnectedLocation, EventsParameters.VpnEvents.ConnectionChangeIntent.Pause, duration, true, false).Forget();
        }
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State == VPN.VpnState.Connected)
        {
            _stopWatch.Restart();
        }
        return Task.CompletedTask;
    }
}
