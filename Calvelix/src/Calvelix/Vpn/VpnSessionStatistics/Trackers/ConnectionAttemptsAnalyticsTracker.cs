/*
 * Keeps a per-session list of connection attempts: each attempt start appends an entry with its
 * time and protocol, and later events fill in the newest entry. Connect exceptions, connection
 * errors and a Connected state not caused by reconnecting set that entry's result code once.
 * Secured external user data sets the entry's server IP. The IP update is keyed by the connection
 * id in the message; all other updates go to the shared tracker's current session.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Functional;
using Calvelix.Utilities.Timing;
using Calvelix.VPN.VpnSessionStatistics.Mappers;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class ConnectionAttemptsAnalyticsTracker : AnalyticsTracker,
    IHandle<VpnConnectionAttemptStarted>,
    IHandle<VpnErrorOccurredOnConnectionAttempt>,
    IHandle<ConnectExceptionOccurred>,
    IHandle<ExternalUserDataChanged>,
    IHandle<VpnStateChanged>
{
    private readonly ITimeProvider _timeProvider;

    public ConnectionAttemptsAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider) : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Uses the exception's domain type name as the result code, with no server IP.
    /// </summary>
    public async Task HandleAsync(ConnectExceptionOccurred message, CancellationToken cancellationToken)
    {
        await UpdateLastConnectionAttempt(message.Exception.DomainType.ToString());
    }

    /// <summary>
    /// Only secured data with a connection id is used, and that id, as a string, serves as the
    /// session key.
    /// </summary>
    public async Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        if (!message.Secured || !message.VpnConnectionId.HasValue)
        {
            return;
        }

        await UpdateLastAttemptServerIp(message.VpnConnectionId.Value.ToString(), message.Ip);
    }

    /// <summary>
    /// Sets the IP on the newest attempt even when its result code is already recorded, and does
    /// nothing if the list is null or empty.
    /// </summary>
    private async Task UpdateLastAttemptServerIp(string connectionId, string vpnServerIp)
    {
        await UpdateSessionAnalytics(connectionId, a =>
        {
            if (a.ConnectionAttempts is null)
            {
                return;
            }

            if (!a.ConnectionAttempts.Any())
            {
                return;
            }

            var connectionAttempt = a.ConnectionAttempts.Last();

            connectionAttempt.VpnServerIp = vpnServerIp;
        });
    }

    /// <summary>
    /// The attempt time comes from the time provider when the event is handled, not from the event
    /// itself.
    /// </summary>
    public async Task HandleAsync(VpnConnectionAttemptStarted e, CancellationToken cancellationToken)
    {
        await UpdateSessionAnalytics(a =>
        {
            a.VpnConnectTotalCount++;
            a.ConnectionAttempts.Add(new ConnectionAttempt
            {
                AttemptUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds(),
                Protocol = e.Protocol.ToAnalyticsProtocol()
            });
        });
    }

    public async Task HandleAsync(VpnErrorOccurredOnConnectionAttempt e, CancellationToken cancellationToken)
    {
        await UpdateLastConnectionAttempt(CreateError(e), GetResolvedIp(e.Location));
    }

    /// <summary>
    /// A Connected state reached by reconnecting leaves the attempt unmarked; only a fresh
    /// connection records OK.
    /// </summary>
    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State == VpnState.Connected && !message.HasReconnected())
        {
            await UpdateLastConnectionAttempt("OK");
        }
    }

    /// <summary>
    /// The first result wins: once the newest attempt has a non-empty code, later calls only log an
    /// error. When no IP is passed, the attempt's server IP is set to null along with the code.
    /// </summary>
    private async Task UpdateLastConnectionAttempt(string vpnErrorCode, string? vpnServerIp = null)
    {
        await UpdateSessionAnalytics(a =>
        {
            if (a.ConnectionAttempts is null)
            {
                return;
            }

            if (!a.ConnectionAttempts.Any())
            {
                return;
            }

            var connectionAttempt = a.ConnectionAttempts.Last();
            if (!string.IsNullOrEmpty(connectionAttempt.VpnErrorCode))
            {
                // Check if the last connection attempt is already updated
                // and don't overwrite it
                _logger.Error("Last connection attempt code is already registered");
                return;
            }

            connectionAttempt.VpnServerIp = vpnServerIp;
            connectionAttempt.VpnErrorCode = vpnErrorCode;
        });
    }

    private static string? GetResolvedIp(Option<Location> location)
    {
        return location.HasValue ? location.Value.ResolvedIp : null;
    }

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
}
