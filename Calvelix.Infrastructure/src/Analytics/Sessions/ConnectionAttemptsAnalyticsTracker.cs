/*
 * Records a per-session list of VPN connection attempts and writes the whole list into the session
 * analytics each time it grows. A Connecting state from either the WireGuard or the OpenVPN stream
 * opens a pending attempt marked "OK". That attempt is committed to the list only when a secured
 * ExternalUserDataChanged supplies the server IP. Errors and connect exceptions raised by the
 * connection manager are added straight to the list as separate entries and leave the pending
 * attempt alone. Session end drops both the pending attempt and the list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class ConnectionAttemptsAnalyticsTracker : AnalyticsTracker,
        IHandle<ExternalUserDataChanged>,
        IHandle<WireguardStateChanged>,
        IHandle<OpenVpnStateChanged>
    {
        /// <summary>
        /// Pending attempt waiting for a secured user-data change; null when none is open. A second
        /// Connecting before commit replaces it, so the earlier attempt is never recorded.
        /// </summary>
        private Calvelix.API.Analytics.Models.ConnectionAttempt _lastConnectionAttempt;
        private readonly Calvelix.Utilities.Timing.ITimeProvider _timeProvider;
        private readonly Calvelix.Domain.VPN.IVpnConnectionManager _vpnConnectionManager;

        /// <summary>
        /// Holds the current session's attempts; the whole list, not just the newest entry, is
        /// handed to the session analytics on every update.
        /// </summary>
        private readonly List<ConnectionAttempt> _connectionAttempts = new List<ConnectionAttempt>();

        public ConnectionAttemptsAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker, ITimeProvider timeProvider,
            IVpnConnectionManager vpnConnectionManager) : base(analyticsStorage,
            sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
            _vpnConnectionManager = vpnConnectionManager;
            _vpnConnectionManager.ErrorOccured += OnErrorOccurred;
            // ErrorHandled goes to the same handler as ErrorOccured, so each of the two events
            // adds its own entry.
            _vpnConnectionManager.ErrorHandled += OnErrorOccurred;
            _vpnConnectionManager.ConnectExceptionOccured += OnConnectExceptionOccurred;
        }

        public Task HandleAsync(WireguardStateChanged message, CancellationToken cancellationToken)
        {
            return HandleStateChanged(message.State, message.Protocol);
        }

        public Task HandleAsync(OpenVpnStateChanged message, CancellationToken cancellationToken)
        {
            return HandleStateChanged(message.State, message.Protocol);
        }

        public Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
        {
            // With no pending attempt or an unsecured change nothing happens; a pending attempt
            // stays open until a secured change arrives.
            if (_lastConnectionAttempt == null || !message.Secured)
            {
                return Task.CompletedTask;
            }

            _lastConnectionAttempt.VpnServerIp = message.Ip;
            UpdateConnectionAttempts(_lastConnectionAttempt);
            // Cleared so a later user-data change cannot commit the same attempt again.
            _lastConnectionAttempt = null;

            return Task.CompletedTask;
        }

        private Task HandleStateChanged(
            Calvelix.ServiceContracts.VPN.Models.VpnState state,
            int vpnProtocol)
        {
            // Only Connecting opens an attempt; every other state leaves any pending attempt
            // untouched.
            if (state != Calvelix.ServiceContracts.VPN.Models.VpnState.Connecting)
            {
                return Task.CompletedTask;
            }

            _lastConnectionAttempt = new Calvelix.API.Analytics.Models.ConnectionAttempt()
            {
                AttemptUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds(),
                Protocol = ((Calvelix.Domain.VPN.VpnProtocol)vpnProtocol).ToString(),
                VpnErrorCode = "OK"
            };

            return Task.CompletedTask;
        }

        private void OnErrorOccurred(object sender, VpnErrorOccuredEventArgs eventArgs)
        {
            UpdateConnectionAttempts(new ConnectionAttempt()
            {
                AttemptUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds(),
                VpnErrorCode = VpnErrorCodeMapper.MapToSessionConnectionErrorCode(eventArgs.ErrorCode,
                    eventArgs.VpnProtocol),
                VpnServerIp = GetResolvedIp(eventArgs.Location),
                Protocol = eventArgs.VpnProtocol.ToString()
            });
        }

        private void OnConnectExceptionOccurred(object sender, Calvelix.Domain.Errors.DomainException eventArgs)
        {
            // Exception entries carry only the time and the domain type name; Protocol and
            // VpnServerIp stay unset.
            UpdateConnectionAttempts(new ConnectionAttempt()
            {
                AttemptUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds(),
                VpnErrorCode = eventArgs.DomainType.ToString(),
            });
        }

        private void UpdateConnectionAttempts(ConnectionAttempt attempt)
        {
            _connectionAttempts.Add(attempt);
            // The lambda assigns the accumulated list, so the analytics always receive the full
            // history for the session.
            UpdateSessionAnalytics(p => { p.ConnectionAttempts = _connectionAttempts; });
        }

        /// <summary>
        /// Returns null when there is no location; otherwise ResolvedIp is returned as it is, even
        /// if it is empty.
        /// </summary>
        private static string GetResolvedIp(Calvelix.Domain.Functional.Option<Calvelix.Domain.Locations.Location> location)
        {
            if (!location.HasValue)
            {
                return null;
            }
            
            return location.Value.ResolvedIp;
        }

        protected override void HandleSessionEnd(AnalyticsSessionEnded message)
        {
            // Reset on session end so the next session starts with no pending attempt and an empty
            // list.
            _lastConnectionAttempt = null;
            _connectionAttempts.Clear();
        }
    }
}
