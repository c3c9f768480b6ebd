/*
 * Measures how long the VPN stays paused and reports that time when the pause ends. A Paused state
 * restarts the stopwatch. A PreResuming state marks the coming reconnect as not user-triggered,
 * and a Resuming state marks it as user-triggered. Only a Connected state after a user-triggered
 * resume reports a resumed duration, while the public TriggerDisconnectEvent reports the pause as
 * stopped. Whichever of the two reports first stops the stopwatch, so the other then sends nothing
 * for that pause.
 */
using Caliburn.Micro;

using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Analytics.PauseVpn;
public class PauseVpnPauseDurationAnalytics : IHandle<PauseVpnState>, IHandle<VpnStateChanged>
{
    private readonly IAnalyticsController _analyticsController;
    /// <summary>
    /// Starts false, so a Connected event that arrives before any Resuming state reports nothing.
    /// </summary>
    private bool _isUserTriggeredReconnect;
    private readonly Stopwatch _stopWatch = new Stopwatch();

    public PauseVpnPauseDurationAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case PauseStates.Paused:
                _stopWatch.Restart();
                break;
            case PauseStates.PreResuming:
                _isUserTriggeredReconnect = false;
                break;
            case PauseStates.Resuming:
                _isUserTriggeredReconnect = true;
                break;
        }
        return Task.CompletedTask;
    }


    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // A reconnect after PreResuming leaves the stopwatch running, so a later
        // TriggerDisconnectEvent can still report this pause's duration.
        if (message.State == VPN.VpnState.Connected && _stopWatch.IsRunning && _isUserTriggeredReconnect)
        {
            _stopWatch.Stop();
            var duration = Time.RoundDuration(_stopWatch.Elapsed.TotalSeconds);
            _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnResumed, EventsParameters.VpnEvents.ConnectionChangeIntent.Home, duration).Forget();
            _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnResumedLocation, EventsParameters.VpnEvents.ConnectionChangeIntent.Home, duration, true, false).Forget();
        }
        return Task.CompletedTask;
    }

    public void TriggerDisconnectEvent()
    {
        // With no running pause timer there is nothing to report, for example after a resumed
        // event has already stopped it or when no pause ever started.
        if (!_stopWatch.IsRunning)
        {
            return;
        }

        _stopWatch.Stop();
        var duration = Time.RoundDuration(_stopWatch.Elapsed.TotalSeconds);
        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnPauseStopped, EventsParameters.VpnEvents.ConnectionChangeIntent.Home, duration).Forget();
        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnPauseStoppedLocation, EventsParameters.VpnEvents.ConnectionChangeIntent.Home, duration, true, false).Forget();
    }
}
