/*
 * Captures which network restrictions are blocked into the current VPN session's analytics. At
 * session start it snapshots the injected restricted-mode state into both the start and end
 * fields, so a session with no later change reports identical values. Each
 * RestrictedModeStateChangedAnalytics message then overwrites only the end field, leaving the last
 * reported state as the session's end state. Both paths share one mapping that copies the six
 * blocked flags into a new RestrictedStateAnalytics object.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.Vpn.VpnSessionStatistics.Trackers;

namespace Calvelix.VPN.VpnSessionStatistics.Trackers
{
    public class RestrictedStateAnalyticsTracker : AnalyticsTracker,
        IHandle<RestrictedModeStateChangedAnalytics>
    {
        private readonly IRestrictedModeState _restrictedModeState;

        public RestrictedStateAnalyticsTracker(IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            IRestrictedModeState restrictedModeState)
            : base(vpnStatisticsRepository, sessionAnalyticsTracker)
        {
            _restrictedModeState = restrictedModeState;
        }

        public async Task HandleAsync(RestrictedModeStateChangedAnalytics message, CancellationToken cancellationToken)
        {
            var isRestrictedModeEnabled = MapToRestrictedStateAnalytics(message.State);

            await UpdateSessionAnalytics(x =>
            {
                x.RestrictedStateAtSessionEnd = isRestrictedModeEnabled;
            });
        }

        protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
        {
            // The snapshot is built before the update and is written to the started session's id
            // taken from the message, not through the overload without an id.
            var restrictedStateAnalytics = MapToRestrictedStateAnalytics(_restrictedModeState);

            await UpdateSessionAnalytics(message.SessionId, analytics =>
           {
               analytics.RestrictedStateAtSessionStart = restrictedStateAnalytics;
               analytics.RestrictedStateAtSessionEnd = restrictedStateAnalytics;
           });
        }

        private static RestrictedStateAnalytics MapToRestrictedStateAnalytics(IRestrictedModeState restrictedModeState)
        {
            // A fresh object is built on every call and the flags are copied as booleans, so later
            // changes to the source state don't alter values already mapped.
            return new RestrictedStateAnalytics
            {
                IsDefaultDomainBlocked = restrictedModeState.IsDefaultDomainBlocked,
                IsWireGuardPortBlocked = restrictedModeState.IsWireGuardPortBlocked,
                IsOpenVpnTcpPortBlocked = restrictedModeState.IsOpenVpnTcpPortBlocked,
                IsOpenVpnUdpPortBlocked = restrictedModeState.IsOpenVpnUdpPortBlocked,
                Is443PortBlocked = restrictedModeState.Is443PortBlocked,
                Is80PortBlocked = restrictedModeState.Is80PortBlocked
            };
        }
    }
}
