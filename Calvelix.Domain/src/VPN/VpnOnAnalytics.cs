/*
 * Reports that the VPN is on through analytics while a connection lasts. Connected starts the
 * timer with the injected interval and SendEvent as callback; Disconnected stops it; every other
 * state leaves the timer as it is, so Disconnecting alone does not stop reporting.
 */
using System.Diagnostics.CodeAnalysis;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters;
using Calvelix.Domain.Analytics.PauseVpn;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Domain.VPN;

public class VpnOnAnalytics : IHandle<VpnStateChanged>
{
    private readonly TimeSpan _timerInterval;
    private readonly ITimerObsolete _timer;
    private readonly IAnalyticsController _analyticsController;

    public VpnOnAnalytics(TimeSpan timerInterval, ITimerObsolete timer, IAnalyticsController analyticsController)
    {
        _timerInterval = timerInterval;
        _timer = timer;
        _analyticsController = analyticsController;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case VpnState.Connected:
                _timer.Start(_timerInterval, SendEvent, false);
                break;
            case VpnState.Disconnected:
                _timer.Stop();
                break;
        }

        return Task.CompletedTask;
    }

    private Task SendEvent()
    {
        // The first two triggers are started without being awaited; only the task of the last,
        // location-level trigger is returned to the timer.
        _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnOn, VpnEvents.ConnectionChangeIntent.Unknown, null, false, true);
        _analyticsController.TriggerEvent(AnalyticCategories.ActiveUser, VpnStateEvents.Actions.VpnOn, VpnStateEvents.Labels.Vpn, null, false, true, true);
        return _analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnOnLocation, VpnEvents.ConnectionChangeIntent.Unknown, null, true, false);
    }
}
