/*
 * Counts reconnects for each session and stamps the latest one. It uses two sources: a domain
 * VpnStateChanged in Connecting state with reason Reconnect, and a WireGuard Connecting flagged as
 * a reconnect after a drop. Both feed the same counter.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class ReconnectAnalyticsTracker : AnalyticsTracker,
        IHandle<VpnStateChanged>,
        IHandle<WireguardStateChanged>
    {
        private readonly ITimeProvider _timeProvider;

        private int _reconnectCount;

        public ReconnectAnalyticsTracker(
            IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider) : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // The domain VpnState and the service-contract VpnState below are different enum
            // types.
            if (message.State == Calvelix.Domain.VPN.VpnState.Connecting
                && message.ConnectionReason == ConnectionReason.Reconnect)
            {
                UpdateReconnectCountAndSessionAnalytics();
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(WireguardStateChanged message, CancellationToken cancellationToken)
        {
            // If both messages fire for the same reconnect, it is counted twice.
            if (message.State == Calvelix.ServiceContracts.VPN.Models.VpnState.Connecting && message.ReconnectAfterDrop)
            {
                UpdateReconnectCountAndSessionAnalytics();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Both handlers come here, so the counter and timestamp are updated together.
        /// </summary>
        private void UpdateReconnectCountAndSessionAnalytics()
        {
            _reconnectCount++;

            UpdateSessionAnalytics(a =>
            {
                a.ReconnectEventCount = _reconnectCount;
                a.LastReconnectUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            });
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            // Reset at session start, so the count covers only the current session.
            _reconnectCount = 0;
        }
    }
}
