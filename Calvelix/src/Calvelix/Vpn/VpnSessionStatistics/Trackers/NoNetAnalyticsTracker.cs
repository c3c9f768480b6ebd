/*
 * Measures periods without network connectivity during an analytics session from
 * VpnConnectionNetworkChecked messages. The constructor builds a reactive subscription that pairs
 * each message with the current SessionId and drops messages when no session is set. It forwards
 * only changes in availability per session. An unavailable check opens a no-net event, and an
 * available check closes it, adding its length to the total and to the last stored event. Dispose
 * releases the subscription.
 */
using System;
using Caliburn.Micro;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Reactive;
using Calvelix.Vpn.VpnSessionStatistics.Options;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class NoNetAnalyticsTracker : AnalyticsTracker, IDisposable
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IDisposable _vpnConnectionNetworkCheckedSubscription;
    private readonly SessionAnalyticsOptions _options;

    public NoNetAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        IEventAggregator eventAggregator,
        SessionAnalyticsOptions options)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _eventAggregator = eventAggregator;
        _options = options;
        _vpnConnectionNetworkCheckedSubscription = CreateVpnConnectionNetworkCheckedSubscription();
    }

    public void Dispose()
    {
        _vpnConnectionNetworkCheckedSubscription.Dispose();
    }

    private IDisposable CreateVpnConnectionNetworkCheckedSubscription() => _eventAggregator
        .Observe<VpnConnectionNetworkChecked>()
        .Select(a => (VpnConnectionNetworkChecked: a, SessionId: SessionId))
        .Where(a => a.SessionId is not null)
        .DistinctUntilChanged(a => (a.VpnConnectionNetworkChecked.IsAvailable, a.SessionId))
        .Select(a => a.VpnConnectionNetworkChecked)
        .SubscribeSafeAsync(OnVpnConnectionNetworkChecked);

    private async Task OnVpnConnectionNetworkChecked(VpnConnectionNetworkChecked message)
    {
        if (message.IsAvailable)
        {
            await UpdateSessionAnalytics(a => EndNoNetEvent(a, message.FinishedAt));
        }
        else
        {
            await UpdateSessionAnalytics(a => StartNoNetEvent(a, message.FinishedAt));
        }
    }

    /// <summary>
    /// Does nothing when no event is open. Negative spans are clamped to zero: a start at 10:00:00
    /// and a finish at 10:00:30 add 30 seconds, while a finish before the start adds nothing.
    /// </summary>
    private static void EndNoNetEvent(Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics statistics, DateTimeOffset finishedAt)
    {
        if (statistics.CurrentNonetStartedAt is null)
        {
            return;
        }

        TimeSpan duration = finishedAt - statistics.CurrentNonetStartedAt.Value;
        TimeSpan normalizedDuration = duration > TimeSpan.Zero ? duration : TimeSpan.Zero;

        statistics.NonetTotalDuration += normalizedDuration;
        statistics.CurrentNonetStartedAt = null;

        if (statistics.NonetEvents.Any())
        {
            var lastIndex = statistics.NonetEvents.Count - 1;
            // The open event is the entry StartNoNetEvent appended last, so its Duration is
            // replaced through a `with` copy.
            statistics.NonetEvents[lastIndex] = statistics.NonetEvents[lastIndex] with { Duration = normalizedDuration };
        }
    }

    private void StartNoNetEvent(Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics statistics, DateTimeOffset startedAt)
    {
        // Ignored while an event is already open, so a repeated outage signal doesn't restart the
        // timer.
        if (statistics.CurrentNonetStartedAt != null)
        {
            return;
        }

        statistics.NonetEventCount++;
        statistics.CurrentNonetStartedAt = startedAt;
        statistics.LastNonetStartedAt = startedAt;

        statistics.NonetEvents.Add(new NonetEvent
        {
            StartedAt = startedAt,
            Duration = TimeSpan.Zero
        });

        // Keeps the list bounded by dropping the oldest entry: with a limit of 3, a fourth add
        // removes the first, while NonetEventCount still counts every event.
        if (statistics.NonetEvents.Count > _options.NonetEventsPerSessionLimit)
        {
            statistics.NonetEvents.RemoveAt(0);
        }
    }
}
