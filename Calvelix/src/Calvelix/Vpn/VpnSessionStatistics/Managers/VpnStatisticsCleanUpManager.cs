/*
 * Keeps the stored VPN session statistics bounded, checking each time a VPN session starts. It
 * first counts ready statistics and logs a rate-limited analytics warning when that count is above
 * the warning threshold. Once the count reaches the configured maximum, it asks the repository to
 * put ready statistics older than the ready-to-send interval into the marked-for-deletion state.
 * If that returns an entry, it deletes everything marked.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Vpn.VpnSessionStatistics.Options;

namespace Calvelix.Vpn.VpnSessionStatistics.Managers
{
    public class VpnStatisticsCleanUpManager : IHandle<VpnSessionStarting>
    {
        private readonly IVpnSessionAnalyticsRepository _vpnStatisticsRepository;
        private readonly SessionAnalyticsOptions _sessionAnalyticsOptions;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly ITimeProvider _timeProvider;
        /// <summary>
        /// DateTime.MinValue means no warning has been logged yet; it is replaced by the UTC time
        /// of each warning sent.
        /// </summary>
        private DateTime _lastManySessionsWarningEventTime = DateTime.MinValue;

        public VpnStatisticsCleanUpManager(
            IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            IAnalyticsLogger analyticsLogger,
            ITimeProvider timeProvider,
            SessionAnalyticsOptions sessionAnalyticsOptions
        )
        {
            _vpnStatisticsRepository = vpnStatisticsRepository;
            _sessionAnalyticsOptions = sessionAnalyticsOptions;
            _analyticsLogger = analyticsLogger;
            _timeProvider = timeProvider;
        }

        public async Task HandleAsync(VpnSessionStarting message, CancellationToken cancellationToken)
        {
            var stats = await _vpnStatisticsRepository.GetReadySessionAnalyticsCount();

            // Logging runs before the size check, so the warning can fire even when no cleanup
            // follows.
            LogMoreThanSessionObjects(stats);

            // The comparison is strict, so cleanup begins when the count equals the maximum: with
            // a maximum of 50, 49 ready entries return here and 50 go on.
            if (stats < _sessionAnalyticsOptions.MaxStoredSessions)
            {
                return;
            }

            // The cutoff is now minus the interval; for example, with a seven-day interval checked
            // at noon UTC, the cutoff is noon seven days earlier.
            var timeThreshold = _timeProvider.NowUtc() - _sessionAnalyticsOptions.ReadyToSendInterval;
            var deletionCandidate = await _vpnStatisticsRepository.GetReadyStatisticsWithUpdatedState(VpnStatisticsState.MarkedForDeletion, timeThreshold);
            // A null result means nothing was marked, so the delete call is skipped.
            if (deletionCandidate == null)
            {
                return;
            }

            await _vpnStatisticsRepository.DeleteStatisticsMarkedForDeletion();
        }

        private void LogMoreThanSessionObjects(int stats)
        {
            var shouldLogAnalytics = Time.IsIntervalPassed(_timeProvider, _lastManySessionsWarningEventTime, _sessionAnalyticsOptions.TooManySessionsWarningEventInterval);
            // Both conditions must hold: the count must be strictly above the threshold, and the
            // warning interval must have passed since the last event.
            if (stats > _sessionAnalyticsOptions.TooManySessionsWarningThreshold && shouldLogAnalytics)
            {
                _analyticsLogger.Event("Vpn_SessionAnalytics_MoreThan30SessionObjects");
                _lastManySessionsWarningEventTime = _timeProvider.NowUtc();
            }
        }
    }
}
