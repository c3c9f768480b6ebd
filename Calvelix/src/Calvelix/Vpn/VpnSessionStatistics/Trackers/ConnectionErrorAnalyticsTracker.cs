/*
 * Counts failed connection attempts for a session and overwrites the last-error fields on each
 * connect exception or connection error. Each failure is timestamped with the time provider's
 * current time.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Functional;
using Calvelix.Utilities.Timing;
using Calvelix.VPN.VpnSessionStatistics.Mappers;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class ConnectionErrorAnalyticsTracker :
    AnalyticsTracker,
    IHandle<VpnErrorOccurredOnConnectionAttempt>,
    IHandle<ConnectExceptionOccurred>
{
    private readonly ITimeProvider _timeProvider;

    public ConnectionErrorAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider) : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// No IP or protocol is passed, so the last server IP becomes null and the last protocol
    /// becomes whatever ToAnalyticsProtocolOrEmpty returns for null.
    /// </summary>
    public async Task HandleAsync(ConnectExceptionOccurred e, CancellationToken cancellationToken)
    {
        await UpdateErrorAnalytics(e.Exception.DomainType.ToString());
    }

    public async Task HandleAsync(VpnErrorOccurredOnConnectionAttempt e, CancellationToken cancellationToken)
    {
        await UpdateErrorAnalytics(CreateError(e), GetResolvedIp(e.Location), e.VpnProtocol);
    }

    /// <summary>
    /// Each call raises the failed count by one and replaces every last-error field, so no value
    /// from an earlier error is kept.
    /// </summary>
    private async Task UpdateErrorAnalytics(string errorCode, string? serverIp = null, VpnProtocol? protocol = null)
    {
        await UpdateSessionAnalytics(a =>
        {
            a.VpnConnectFailedCount++;
            a.LastVpnErrorCode = errorCode;
            a.LastVpnServerIp = serverIp;
            a.LastVpnProtocol = protocol.ToAnalyticsProtocolOrEmpty();
            a.LastConnectionErrorUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
        });
    }

    /// <summary>
    /// Unlike the helper in the attempts tracker, this one also turns an empty or whitespace-only
    /// resolved IP into null.
    /// </summary>
    private static string? GetResolvedIp(Option<Location> location)
    {
        if (!location.HasValue)
        {
            return null;
        }

        return string.IsNullOrWhiteSpace(location.Value.ResolvedIp)
            ? null
            : location.Value.ResolvedIp;
    }
}
