/*
 * Counts WireGuard self-heal starts in the current session's statistics. Each event increments
 * SelfHealTotalCount and stores its time in LastSelfHealUnix, through the base
 * UpdateSessionAnalytics.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers
{
    public class SelfHealAnalyticsTrackerNewFramework :
        AnalyticsTracker, IHandle<WireguardSelfHealStarted>
    {
        private readonly ITimeProvider _timeProvider;

        public SelfHealAnalyticsTrackerNewFramework(
            IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider)
            : base(vpnStatisticsRepository, sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
        }

        public async Task HandleAsync(WireguardSelfHealStarted message, CancellationToken cancellationToken)
        {
            await UpdateSessionAnalytics(a =>
            {
                a.SelfHealTotalCount++;
                // The time is stored as milliseconds since the Unix epoch. For example, one second
                // past the epoch is stored as 1000.
                a.LastSelfHealUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            });
        }
    }
}
