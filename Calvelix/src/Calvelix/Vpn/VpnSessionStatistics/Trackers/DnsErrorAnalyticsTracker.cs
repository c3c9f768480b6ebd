/*
 * Counts DNS resolution attempts and failures for the current analytics session from
 * event-aggregator messages. Each attempt increments the total. Each failure increments the failed
 * count and overwrites the last-error fields, so only the most recent failure's details are kept.
 */
using Caliburn.Micro;
using Calvelix.Common.Dns.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Mappers;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class DnsErrorAnalyticsTracker : AnalyticsTracker, IHandle<DnsResolutionAttempt>, IHandle<DnsResolutionFailure>
{
    private readonly ITimeProvider _timeProvider;

    public DnsErrorAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    public async Task HandleAsync(DnsResolutionAttempt message, CancellationToken cancellationToken)
    {
        // Unlike the session-start trackers, no session id is passed here, so the base class
        // decides which session's statistics are updated.
        await UpdateSessionAnalytics(a =>
        {
            a.DnsResolutionTotalCount++;
        });
    }

    public async Task HandleAsync(DnsResolutionFailure message, CancellationToken cancellationToken)
    {
        await UpdateSessionAnalytics(a =>
        {
            a.DnsResolutionFailedCount++;

            a.LastDnsErrorCode = CreateDnsErrorCode(message);
            a.LastDnsErrorHostname = message.HostName;
            a.LastDnsErrorProtocol = DnsMapper.ToVpnStatsString(message.Protocol);
            a.LastDnsErrorServer = message.Server;
            // The timestamp is taken in UTC Unix milliseconds when the message is handled, not
            // from the message.
            a.LastDnsErrorUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
        });
    }

    /// <summary>
    /// Joins the mapped error code and the raw message with a hyphen, so code "A" with message
    /// "timeout" gives "A-timeout".
    /// </summary>
    private static string CreateDnsErrorCode(DnsResolutionFailure failure)
    {
        var code = DnsMapper.ToVpnStatsString(failure.Error);
        var message = failure.ErrorMessage;

        return $"{code}-{message}";
    }
}
