/*
 * Periodically uploads stored VPN session statistics and user rating statistics, starting its
 * timer as soon as the manager is constructed. On each tick both synchronizers run in turn, and
 * each maps stored records to their API models with ToApi. The rating sync starts only after the
 * session sync has finished.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Calvelix.API.Analytics.Models;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;
using Calvelix.Vpn.VpnSessionStatistics.Mappers;
using Calvelix.Vpn.VpnSessionStatistics.Options;
using Calvelix.Vpn.VpnSessionStatistics.Synchronization;

namespace Calvelix.Vpn.VpnSessionStatistics.Managers
{
    public class VpnStatisticsSynchronizationManager
    {
        private readonly ISessionStatsSynchronizer<Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics> _vpnSessionStatsSynchronizer;
        private readonly ISessionStatsSynchronizer<UserRatingStatistics> _userRatingStatsSynchronizer;
        private readonly SessionAnalyticsOptions _options;

        public VpnStatisticsSynchronizationManager(
            ISessionStatsSynchronizer<Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics> vpnSessionStatsSynchronizer,
            ISessionStatsSynchronizer<UserRatingStatistics> userRatingStatsSynchronizer,
            ISchedulerProvider schedulerProvider,
            SessionAnalyticsOptions options
        )
        {
            _vpnSessionStatsSynchronizer = vpnSessionStatsSynchronizer;
            _userRatingStatsSynchronizer = userRatingStatsSynchronizer;
            _options = options;
            // Starting from the constructor means the timer runs from construction onward; the
            // subscription is not stored, so this class never stops it.
            StartSessionStatsSync(schedulerProvider);
        }

        private void StartSessionStatsSync(ISchedulerProvider schedulerProvider)
        {
            // Observable.Interval first fires one full SyncInterval after subscription, on the
            // time-based scheduler from the provider.
            Observable.Interval(_options.SyncInterval, schedulerProvider.GetForTimeBaseOperations())
                .SubscribeSafeAsync(async _ => await Synchronize());
        }

        private async Task Synchronize()
        {
            // The session sync is awaited before the rating sync, so the two uploads in a tick
            // never overlap.
            await _vpnSessionStatsSynchronizer.Synchronize<VpnSessionAnalytics>(a => a.ToApi());
            await _userRatingStatsSynchronizer.Synchronize<UserRatingAnalytics>(a => a.ToApi());
        }
    }
}
