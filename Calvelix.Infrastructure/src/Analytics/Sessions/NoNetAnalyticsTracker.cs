/*
 * Tracks network outages for each session from the network observer's checks. Each change from
 * available to unavailable is counted and timestamped, and on recovery the outage length is added
 * to a running total. _noNetStart serves both as the open-outage marker and as its start time.
 */
using System;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Infrastructure.Network;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class NoNetAnalyticsTracker : AnalyticsTracker
    {
        private readonly VpnNetworkAvailabilityObserver _networkObserver;
        private readonly ITimeProvider _timeProvider;

        private int _totalNoNetCount;
        /// <summary>
        /// Null while no outage is open; set at the first failed check of an outage.
        /// </summary>
        private DateTimeOffset? _noNetStart;
        private TimeSpan _totalNoNetTime;

        public NoNetAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker, VpnNetworkAvailabilityObserver networkObserver, ITimeProvider timeProvider) : base(analyticsStorage,
            sessionAnalyticsTracker)
        {
            _networkObserver = networkObserver;
            _timeProvider = timeProvider;
            _networkObserver.OnNetworkCheck += OnNetworkCheck;
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            _totalNoNetCount = 0;
            // A session start drops an outage that is still open, so its duration is never added.
            _noNetStart = null;
            _totalNoNetTime = TimeSpan.Zero;
        }

        private void OnNetworkCheck(object sender, bool isNetworkAvailable)
        {
            if (!isNetworkAvailable)
            {
                // Repeated failed checks during one outage do not add to the count; only the first
                // does.
                if (_noNetStart == null)
                {
                    _totalNoNetCount++;
                    _noNetStart = _timeProvider.NowUtcWithOffset();
                    UpdateSessionAnalytics(p =>
                    {
                        p.NonetEventCount = _totalNoNetCount;
                        p.LastNonetUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                    });
                }
            }
            else
            {
                if (_noNetStart != null)
                {
                    // The span given for the stored start is added to the total, and the marker is
                    // cleared so the next failure opens a new outage.
                    _totalNoNetTime += _timeProvider.GetTimeSpan(_noNetStart.Value);
                    _noNetStart = null;
                    UpdateSessionAnalytics(r =>
                    {
                        // The total is rounded to a whole number of milliseconds for the analytics
                        // field.
                        r.NonetTotalDurationInMilliseconds = Convert.ToInt32(_totalNoNetTime.TotalMilliseconds);
                    });
                }
            }
        }
    }
}
