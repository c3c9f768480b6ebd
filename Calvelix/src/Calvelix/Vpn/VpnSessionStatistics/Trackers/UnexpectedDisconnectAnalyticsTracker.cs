/*
 * Records unexpected VPN disconnects in the current session's analytics when an
 * UnexpectedDisconnect event is handled. Each event adds one to the counter, stamps the disconnect
 * time in Unix milliseconds from the UTC-with-offset clock and stores the server IP in use.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using Calvelix.Domain.Analytics.Sessions.Events;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class UnexpectedDisconnectAnalyticsTracker
    : AnalyticsTracker, IHandle<UnexpectedDisconnect>
{
    private readonly ITimeProvider _timeProvider;

    public UnexpectedDisconnectAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    public async Task HandleAsync(UnexpectedDisconnect message, CancellationToken cancellationToken)
    {
        await UpdateSessionAnalytics(analytics =>
        {
            analytics.UnexpectedDisconnectEventCount++;
            analytics.LastDisconnectUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            // Prefers the exit server IP and falls back to the entry server IP when the exit IP is
            // null.
            analytics.LastServerIp = analytics.ExitServerIp ?? analytics.EntryServerIp;
        });
    }
}
