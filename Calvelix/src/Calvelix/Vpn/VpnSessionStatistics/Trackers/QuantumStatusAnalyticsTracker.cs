using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Timing;
using Calvelix.VPN.VpnSessionStatistics.Mappers;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.Vpn.VpnSessionStatistics.Trackers;

namespace Calvelix.VPN.VpnSessionStatistics.Trackers
{
    /// <summary>
    /// Tracks when quantum-safe encryption is first and last established in a session, how often it
    /// turns on and off, and the total time it stays on.
    /// </summary>
    public class QuantumStatusAnalyticsTracker : AnalyticsTracker,
        IHandle<PostQuantumStateChanged>,
        IHandle<PauseVpnState>,
        IHandle<VpnErrorOccurredOnConnectionAttempt>
    {
        private readonly ITimeProvider _timeProvider;
        private readonly IExperimentStorage _experimentStorage;
        private readonly WireguardOptions _options;
        /// <summary>
        /// Starts at the enum default until the first pause message arrives.
        /// </summary>
        private PauseStates _pauseState;
        /// <summary>
        /// True while the last message reported post-quantum on; only then is the interval since the
        /// last-established time still open and added to the total once.
        /// </summary>
        private bool _isPostQuantumEstablished;

        public QuantumStatusAnalyticsTracker(IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider,
            IExperimentStorage experimentStorage,
            WireguardOptions options)
            : base(vpnStatisticsRepository, sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
            _experimentStorage = experimentStorage;
            _options = options;
        }

        public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            return Task.FromResult(_pauseState = message.State);
        }

        public async Task HandleAsync(PostQuantumStateChanged message, CancellationToken cancellationToken)
        {
            // Changes that arrive while a pause is in any state other than Disabled are ignored,
            // so none of the counters or times move.
            if (_pauseState != PauseStates.Disabled)
            {
                return;
            }

            // One timestamp is shared by every field below so first, last and duration stay
            // consistent.
            var currentTime = _timeProvider.NowUtcWithOffset();
            var wasPostQuantumEstablished = _isPostQuantumEstablished;
            _isPostQuantumEstablished = message.IsPostQuantumSecureEnabled;
            await UpdateSessionAnalytics(analytics =>
            {
                analytics.FirstQuantumEncryptionEstablishedOffset = GetPostQuantumEstablishedFirstOffset(
                    message.IsPostQuantumSecureEnabled,
                    currentTime,
                    analytics.FirstQuantumEncryptionEstablishedOffset);

                // The last-established time is overwritten before the duration is computed, so
                // when enabled it becomes now; when disabled it is unchanged and the duration adds
                // now minus that time, only if the previous message had it on.
                analytics.LastQuantumEncryptionEstablishedOffset = GetPostQuantumEstablishedLastTimeOffset(
                    message.IsPostQuantumSecureEnabled,
                    currentTime,
                    analytics.LastQuantumEncryptionEstablishedOffset);

                analytics.QuantumEncryptionEstablishedEventCount = IncreasePostQuantumToggleCount(
                    message.IsPostQuantumSecureEnabled,
                    analytics.QuantumEncryptionEstablishedEventCount);

                // Exactly one of the two counters grows per message, since the condition is
                // negated.
                analytics.QuantumEncryptionDisabledEventCount = IncreasePostQuantumToggleCount(
                    !message.IsPostQuantumSecureEnabled,
                    analytics.QuantumEncryptionDisabledEventCount);

                var increaseTotalQuantumTime = IncreaseTotalQuantumTime(
                    message.IsPostQuantumSecureEnabled || !wasPostQuantumEstablished,
                    analytics.LastQuantumEncryptionEstablishedOffset,
                    currentTime,
                    analytics.QuantumEncryptionEstablishedTotalDuration);

                analytics.QuantumEncryptionEstablishedTotalDuration = increaseTotalQuantumTime;
            });
        }

        /// <param name="message">The error that occurred while connecting using <see cref="VpnProtocol.TurboUdp"/></param>
        /// <param name="cancellationToken">Task cancellation token</param>
        /// <returns>Task</returns>
        public async Task HandleAsync(VpnErrorOccurredOnConnectionAttempt message, CancellationToken cancellationToken)
        {
            // Only connection errors on TurboUdp close out quantum time; errors on other protocols
            // leave the total unchanged.
            if (message.VpnProtocol != VpnProtocol.WireGuard)
            {
                return;
            }

            await UpdateTotalsOnFinish(_timeProvider.NowUtcWithOffset());
        }

        protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
        {
            var isQuantumProofFeatureEnabled = await GetPostQuantumSecureIsEnabled();
            await UpdateSessionAnalytics(analytics =>
           {
               analytics.IsQuantumProofEnabled = isQuantumProofFeatureEnabled;
           });
        }

        protected override async Task HandleBeforeSessionEnd(AnalyticsSessionBeforeFinished message)
        {
            await UpdateSessionAnalytics(analytics =>
            {
                // Compares against the report name of TurboUdp, "wireguard"; sessions on other
                // protocols get no final duration added.
                if (analytics.ConnectedProtocol != VpnProtocol.WireGuard.ToAnalyticsProtocol())
                {
                    return;
                }

                // While post-quantum is still on, the pending interval from the last-established
                // time to the finish time goes into the total. Example: established at 10:00,
                // finished at 10:30, total 5 minutes becomes 35 minutes.
                var increaseTotalQuantumTime = IncreaseTotalQuantumTime(
                    !_isPostQuantumEstablished,
                    analytics.LastQuantumEncryptionEstablishedOffset,
                    message.FinishedAt,
                    analytics.QuantumEncryptionEstablishedTotalDuration);

                analytics.QuantumEncryptionEstablishedTotalDuration = increaseTotalQuantumTime;
            });
        }

        /// <summary>
        /// AB test - if "feature_post_quantum_windows" experiment is in its B variant, post quantum is enabled
        /// else use config file
        /// </summary>
        /// <returns>true if the B variant is active, otherwise the config value</returns>
        private async Task<bool> GetPostQuantumSecureIsEnabled()
        {
            var result = await _experimentStorage.GetExperiment("feature_post_quantum_windows");
            // A missing experiment or a non-B variant falls back to the configured option; a B
            // variant always yields true.
            if (result?.IsBVariant() != true)
            {
                return _options.IsPostQuantumSecureEnabled;
            }

            return result.IsBVariant();
        }

        // When quantum proof is enabled - counts when it is enabled, when disabled - counts when it is disabled
        private static int IncreasePostQuantumToggleCount(bool increaseCountCondition, int counter)
        {
            return increaseCountCondition ? counter + 1 : counter;
        }

        // Here SetIfEmpty works like that, that sets only if the value is not set - which means it is empty
        private static DateTimeOffset? GetPostQuantumEstablishedFirstOffset(
            bool isPostQuantumEnabled,
            DateTimeOffset? timeOffset,
            DateTimeOffset? firstEstablishedAt)
        {
            // The first time is set only once, on the first enabled message, and is never cleared
            // afterwards.
            return isPostQuantumEnabled
                ? firstEstablishedAt ?? timeOffset
                : firstEstablishedAt;
        }

        private static DateTimeOffset? GetPostQuantumEstablishedLastTimeOffset(
            bool isPostQuantumEnabled,
            DateTimeOffset timeOffset,
            DateTimeOffset? lastEstablishedAt)
        {
            return isPostQuantumEnabled
                ? timeOffset
                : lastEstablishedAt;
        }

        /// <summary>
        /// Increases total quantum proof connected time only when it is disabled
        /// that means we were connected to quantum proof (last variables were not empty and the state is disabled)
        /// </summary>
        /// <param name="isPostQuantumEnabled">isPostQuantumEnabled</param>
        /// <param name="lastEstablishedAt">lastEstablishedAt</param>
        /// <param name="finishedAt">DateTimeOffset finishedAt</param>
        /// <param name="totalDuration">current recorded total duration</param>
        /// <returns>new total duration</returns>
        private static TimeSpan IncreaseTotalQuantumTime(
            bool isPostQuantumEnabled,
            DateTimeOffset? lastEstablishedAt,
            DateTimeOffset finishedAt,
            TimeSpan totalDuration)
        {
            // No time is added while still enabled or when nothing was ever established, so a
            // session without quantum use keeps a zero total.
            if (isPostQuantumEnabled || lastEstablishedAt == null)
            {
                return totalDuration;
            }

            var increaseTotalQuantumTime = finishedAt.Subtract(lastEstablishedAt.Value);
            return totalDuration + increaseTotalQuantumTime;
        }

        private async Task UpdateTotalsOnFinish(DateTimeOffset disabledPostQuantumAt)
        {
            var wasPostQuantumEstablished = _isPostQuantumEstablished;
            _isPostQuantumEstablished = false;
            await UpdateSessionAnalytics(analytics =>
            {
                var increaseTotalQuantumTime = IncreaseTotalQuantumTime(
                    !wasPostQuantumEstablished,
                    analytics.LastQuantumEncryptionEstablishedOffset,
                    disabledPostQuantumAt,
                    analytics.QuantumEncryptionEstablishedTotalDuration);

                analytics.QuantumEncryptionEstablishedTotalDuration = increaseTotalQuantumTime;
            });
        }
    }
}
