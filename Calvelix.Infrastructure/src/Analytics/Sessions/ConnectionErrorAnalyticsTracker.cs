/*
 * Keeps per-session counts of VPN connection attempts and failures, plus the details of the latest
 * failure, in the session analytics. Attempts are counted from the composite connection's
 * attempts-changed event. Failures come from the connection manager's error, error-handled and
 * connect-exception events, and all of them go through one update method. Session end sets both
 * counters back to zero.
 */
using Caliburn.Micro;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.VPN;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities.Timing;
using Calvelix.Domain.Locations;
using System.Diagnostics;
using Calvelix.Domain.Functional;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class ConnectionErrorAnalyticsTracker : AnalyticsTracker
    {
        private readonly ITimeProvider _timeProvider;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ICompositeVpnConnection _compositeVpnConnection;

        /// <summary>
        /// Running counts for the current session, zeroed in HandleSessionEnd; each update writes
        /// the whole count, not a delta.
        /// </summary>
        private int _failedConnections;
        private int _totalAttempts;

        public ConnectionErrorAnalyticsTracker(
            IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider,
            IVpnConnectionManager vpnConnectionManager,
            ICompositeVpnConnection compositeVpnConnection)
            : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
            _vpnConnectionManager = vpnConnectionManager;
            _compositeVpnConnection = compositeVpnConnection;

            _vpnConnectionManager.ErrorOccured += OnErrorOccured;
            // Handled errors are also counted as failures, so if both events fire for one error it
            // is counted twice.
            _vpnConnectionManager.ErrorHandled += OnErrorOccured;
            _vpnConnectionManager.ConnectExceptionOccured += OnConnectExceptionOccured;

            _compositeVpnConnection.VpnConnectionAttemptsChanged += OnVpnStateRetryCountChanged;
        }

        protected override void HandleSessionEnd(AnalyticsSessionEnded message)
        {
            _failedConnections = 0;
            _totalAttempts = 0;
        }

        /// <summary>
        /// The int argument is ignored; each event adds one, so the total counts events rather than
        /// the reported number.
        /// </summary>
        private void OnVpnStateRetryCountChanged(object sender, int e)
        {
            _totalAttempts++;

            UpdateSessionAnalytics(p =>
            {
                p.VpnConnectTotalCount = _totalAttempts;
            });
        }

        private void OnErrorOccured(object sender, VpnErrorOccuredEventArgs eventArgs)
        {
            UpdateErrorAnalytics(VpnErrorCodeMapper.MapToSessionConnectionErrorCode(eventArgs.ErrorCode, eventArgs.VpnProtocol),
                GetResolvedIp(eventArgs.Location),
                eventArgs.VpnProtocol.ToString());
        }

        private void OnConnectExceptionOccured(object sender, DomainException domainException)
        {
            // Exceptions carry no server IP or protocol, so those last-error fields are
            // overwritten with null.
            UpdateErrorAnalytics(domainException.DomainType.ToString());
        }

        private void UpdateErrorAnalytics(string errorCode, string serverIp = null, string protocol = null)
        {
            _failedConnections++;

            Trace.WriteLine($"Failed connections: {_failedConnections}");

            // Every failure overwrites all the last-error fields together, so they always describe
            // the same failure; the time is read inside the lambda.
            UpdateSessionAnalytics(p =>
            {
                p.VpnConnectFailedCount = _failedConnections;
                p.LastVpnErrorCode = errorCode;
                p.LastVpnServerIp = serverIp;
                p.LastVpnProtocol = protocol;
                p.LastConnectionErrorUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            });
        }

        private static string GetResolvedIp(Option<Location> location)
        {
            if (!location.HasValue)
            {
                return null;
            }

            // Blank or whitespace-only IPs are reported as null, so an empty string is never
            // written here.
            if (!string.IsNullOrWhiteSpace(location.Value.ResolvedIp))
            {
                return location.Value.ResolvedIp;
            }

            return null;
        }
    }
}
