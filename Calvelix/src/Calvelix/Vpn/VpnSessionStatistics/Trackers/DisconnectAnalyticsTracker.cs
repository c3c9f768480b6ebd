/*
 * Stamps a finished, non-canceled session's analytics record with disconnect timing and trigger by
 * handing an update callback to the inherited UpdateSessionAnalytics.
 */
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using System.Threading.Tasks;
namespace Calvelix.Vpn.VpnSessionStatistics.Trackers
{
    public class DisconnectAnalyticsTracker : AnalyticsTracker
    {
        public DisconnectAnalyticsTracker(IVpnSessionAnalyticsRepository vpnStatisticsRepository, ISessionAnalyticsTracker sessionAnalyticsTracker)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
        {
        }
    protected override async Task HandleSessionEnd(AnalyticsSessionFinished message)
    {
        // Canceled sessions leave the record unchanged.
        if (message.IsCanceled)
        {
            return;
        }
        await UpdateSessionAnalytics(message.SessionId, a =>
            {
                // Intent and disconnected times both come from FinishedAt in Unix milliseconds, so
                // the two fields are always equal here.
                a.DisconnectIntentUnix = message.FinishedAt.ToUnixTimeMilliseconds();
                a.DisconnectIntentTrigger = message.AnalyticsLabel;
                a.DisconnectedUnix = message.FinishedAt.ToUnixTimeMilliseconds();
            });
    }
}
}
