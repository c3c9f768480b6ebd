/*
 * Counts WireGuard self-heal starts in session analytics. Each WireguardSelfHealStarted message
 * increments a total and records when it happened, with both changes passed as one delegate to the
 * base tracker's UpdateSessionAnalytics.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class SelfHealAnalyticsTracker : AnalyticsTracker, IHandle<WireguardSelfHealStarted>
{
    private readonly ITimeProvider _timeProvider;

    public SelfHealAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider) : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    public async Task HandleAsync(WireguardSelfHealStarted message, CancellationToken cancellationToken)
    {
        await UpdateSessionAnalytics(a =>
        {
            a.SelfHealTotalCount++;
            // Stored as Unix milliseconds taken from the offset-aware UTC time, so a time one
            // second past the epoch becomes 1000.
            a.LastSelfHealUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
        });
    }
}
