/*
 * Records no-network periods inside a VPN session. The constructor subscribes to network-check
 * events. Events are dropped while the base tracker has no SessionId, and repeats of the same
 * availability in the same session are collapsed. Each remaining event opens or closes a
 * NonetEvent in the session statistics through the base UpdateSessionAnalytics. Dispose ends the
 * subscription.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Reactive;
using Calvelix.Vpn.VpnSessionStatistics.Options;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers
{
    public class NoNetAnalyticsTrackerNewFramework :
        AnalyticsTracker, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDisposable _vpnConnectionNetworkCheckedSubscription;
        private readonly SessionAnalyticsOptions _options;

        public NoNetAnalyticsTrackerNewFramework(
            IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            IEventAggregator eventAggregator,
            SessionAnalyticsOptions options)
            : base(vpnStatisticsRepository, sessionAnalyticsTracker)
        {
            _eventAggregator = eventAggregator;
            _options = options;

            // Events start flowing as soon as the tracker is constructed and stop only on Dispose.
            _vpnConnectionNetworkCheckedSubscription = CreateVpnConnectionNetworkCheckedSubscription();
        }

        public void Dispose()
        {
            _vpnConnectionNetworkCheckedSubscription.Dispose();
        }

        private IDisposable CreateVpnConnectionNetworkCheckedSubscription()
        {
            // SessionId is read when each event arrives. DistinctUntilChanged on (IsAvailable,
            // SessionId) turns the sequence unavailable, unavailable, available in one session
            // into one start and one end. The same availability passes through again under a new
            // session id.
            return _eventAggregator
                .Observe<VpnConnectionNetworkChecked>()
                .Select(a => (Message: a, SessionId))
                .Where(a => a.SessionId != null)
                .Select(a => (Message: a.Message, SessionId: a.SessionId!))
                .DistinctUntilChanged(a => (a.Message.IsAvailable, a.SessionId))
                .Select(a => a.Message)
                .SubscribeSafeAsync(OnVpnConnectionNetworkChecked);
        }

        private async Task OnVpnConnectionNetworkChecked(VpnConnectionNetworkChecked message)
        {
            // The check's FinishedAt time marks both the start and the end of a no-network period.
            if (message.IsAvailable)
            {
                await UpdateSessionAnalytics(stats => EndNoNetEvent(stats, message.FinishedAt));
            }
            else
            {
                await UpdateSessionAnalytics(stats => StartNoNetEvent(stats, message.FinishedAt));
            }
        }

        private static void EndNoNetEvent(Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics vpn, DateTimeOffset finishedAt)
        {
            // An end with no open period is ignored. This also absorbs an "available" that arrives
            // first in a session.
            if (vpn.CurrentNonetStartedAt == null)
            {
                return;
            }

            // For example, a start at 10:00:00 and a finish at 10:00:30 add 30 seconds. A finish
            // earlier than the start is clamped to zero, so the total never decreases.
            var runTimeSpan = finishedAt - vpn.CurrentNonetStartedAt.Value;
            var runTime = runTimeSpan > TimeSpan.Zero ? runTimeSpan : TimeSpan.Zero;
            vpn.NonetTotalDuration += runTime;
            // Clearing the marker lets the next unavailable check open a new period.
            vpn.CurrentNonetStartedAt = null;

            if (vpn.NonetEvents.Any())
            {
                // The duration goes into the newest entry, which StartNoNetEvent appended. The
                // record is replaced by a `with` copy rather than changed in place.
                vpn.NonetEvents[^1] = vpn.NonetEvents[^1] with
                {
                    Duration = runTime
                };
            }
        }

        private void StartNoNetEvent(Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics vpn, DateTimeOffset startedAt)
        {
            // A period that is already open is not counted twice.
            if (vpn.CurrentNonetStartedAt != null)
            {
                return;
            }

            // NonetEventCount counts every start, even though the list below is trimmed.
            vpn.NonetEventCount++;
            vpn.CurrentNonetStartedAt = startedAt;
            vpn.LastNonetStartedAt = startedAt;

            vpn.NonetEvents.Add(new NonetEvent { StartedAt = startedAt, Duration = TimeSpan.Zero });

            // With a limit of 5, the sixth start appends a sixth entry and then removes the
            // oldest. That leaves five entries, with the newest last.
            if (vpn.NonetEvents.Count > _options.NonetEventsPerSessionLimit)
            {
                vpn.NonetEvents.RemoveAt(0);
            }
        }
    }
}
