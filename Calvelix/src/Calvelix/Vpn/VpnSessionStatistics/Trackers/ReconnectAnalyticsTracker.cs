/*
 * Counts reconnects for the current analytics session from VpnStateChanged messages. Only messages
 * for which HasReconnected() returns true update the session, by incrementing the count, stamping
 * the time and storing the reason.
 */
using Caliburn.Micro;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class ReconnectAnalyticsTracker : AnalyticsTracker, IHandle<VpnStateChanged>
{
    private readonly ITimeProvider _timeProvider;

    public ReconnectAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.HasReconnected())
        {
            await UpdateSessionAnalytics(a =>
            {
                a.ReconnectEventCount++;
                // The time is in UTC Unix milliseconds, taken when the message is handled.
                a.LastReconnectUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                // The reason is the description text of the message's AnalyticsLabel and is
                // overwritten on every reconnect.
                a.LastReconnectReason = message.AnalyticsLabel.ToDescription();
            });
        }
    }
}
