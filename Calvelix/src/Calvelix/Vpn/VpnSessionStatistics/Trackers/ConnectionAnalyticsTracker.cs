/*
 * Records connection timing for a session: the start time and trigger label when the session
 * starts, and the moment and protocol of its first Connected state. For sessions that were
 * canceled before ever connecting, it also records the cancel time.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.VPN.VpnSessionStatistics.Mappers;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class ConnectionAnalyticsTracker : AnalyticsTracker, IHandle<VpnStateChanged>
{
    private readonly ITimeProvider _timeProvider;

    public ConnectionAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider) : base(vpnStatisticsRepository, sessionAnalyticsTracker) 
    {
        _timeProvider = timeProvider;
    }


    /// <summary>
    /// Only the first Connected state of a session is stored, because the mutation skips sessions
    /// that already have ConnectedUnix set.
    /// </summary>
    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State != VpnState.Connected)
        {
            return;
        }

        await UpdateSessionAnalytics(a =>
        {
            if (!a.ConnectedUnix.HasValue)
            {
                a.ConnectedUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                a.ConnectedProtocol = message.CurrentProtocol.ToAnalyticsProtocol();
            }
        });
    }

    protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        await UpdateSessionAnalytics(message.SessionId, a =>
        {
            a.ConnectionStartUnix = message.CreatedAt.ToUnixTimeMilliseconds();
            a.ConnectionTrigger = message.AnalyticsLabel;
        });
    }

    /// <summary>
    /// Finished sessions that were not canceled are ignored, and so are canceled ones that had
    /// reached Connected. Otherwise the finish instant is stored as both the cancel intent time and
    /// the canceled time, so the two are equal.
    /// </summary>
    protected override async Task HandleSessionEnd(AnalyticsSessionFinished message)
    {
        if (!message.IsCanceled)
        {
            return;
        }

        await UpdateSessionAnalytics(message.SessionId, a =>
        {
            if (a.ConnectedUnix.HasValue)
            {
                return;
            }

            var unix = message.FinishedAt.ToUnixTimeMilliseconds();

            a.ConnectionCancelIntentUnix = unix;
            a.ConnectionCanceledUnix = unix;
        });
    }
}
