/*
 * Times the reconnect that ends a pause and reports whether it completed or was cancelled. A
 * PreResuming or Resuming state restarts the stopwatch and picks the intent label: connect after
 * pause or connect during pause. The next Connected state sends connected and connect-intent
 * events, and the next Disconnected state sends cancel events. Either outcome then stops the
 * stopwatch and resets the label to Unknown, so only the first outcome after each resume state is
 * reported.
 */
using Caliburn.Micro;

using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Analytics.PauseVpn;
public class PauseVpnResumingDurationAnalytics : IHandle<PauseVpnState>, IHandle<VpnStateChanged>
{
    private readonly IAnalyticsController _analyticsController;
    /// <summary>
    /// Label shared by every event of one resume attempt; it only holds a meaningful value while
    /// the stopwatch runs.
    /// </summary>
    private ConnectionChangeIntent _eventLabel;
    private readonly Stopwatch _stopWatch = new Stopwatch();

    public PauseVpnResumingDurationAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }


    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case PauseStates.PreResuming:
                // Restart instead of Start means a later resume state times from its own arrival:
                // PreResuming followed by Resuming measures only from Resuming and reports the
                // during-pause label.
                _stopWatch.Restart();
                _eventLabel = ConnectionChangeIntent.ConnectAfterPause;
                break;
            case PauseStates.Resuming:
                _stopWatch.Restart();
                _eventLabel = ConnectionChangeIntent.ConnectDuringPause;
                break;
        }
        return Task.CompletedTask;
    }


    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case VpnState.Connected:
                if (_stopWatch.IsRunning)
                {
                    var duration = Time.RoundDuration(_stopWatch.Elapsed.TotalSeconds);
                    // Unlike its location variant, the plain connected event carries no duration.
                    _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnected, _eventLabel);
                    _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectedLocation, _eventLabel, duration, true, false).Forget();

                    // Connect-intent events send only the label, with no duration, once for the
                    // plain event and once with address information.
                    _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectIntent, _eventLabel).Forget();
                    _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectIntentLocation, _eventLabel, isWithAddressInformation: true, isWithUserInfo: false).Forget();
                    _stopWatch.Stop();
                    _eventLabel = ConnectionChangeIntent.Unknown;
                }
                break;
            case VpnState.Disconnected:
                if (_stopWatch.IsRunning)
                {
                    // Here the duration is the time spent trying to reconnect before the
                    // connection dropped.
                    var duration = Time.RoundDuration(_stopWatch.Elapsed.TotalSeconds);
                    _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectCancel, _eventLabel, duration).Forget();
                    _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnConnectCancelLocation, _eventLabel, duration, true, false).Forget();
                    _stopWatch.Stop();
                    _eventLabel = ConnectionChangeIntent.Unknown;
                }
                break;
        }
        return Task.CompletedTask;
    }
}
