/*
 * Tracks VPN pauses for each session from PauseVpnState messages. A Paused state counts a pause
 * and stores its start time. A later Playing state closes it, adds its length to the running total
 * and writes the count, the total and the end time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class PauseAnalyticsTracker : AnalyticsTracker,
        IHandle<PauseVpnState>
    {
        private readonly ITimeProvider _timeProvider;

        private int _pauseCount;
        /// <summary>
        /// Null while no pause is open.
        /// </summary>
        private DateTimeOffset? _pauseStartTimeStamp;
        private TimeSpan _totalPauseTime;

        public PauseAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker, ITimeProvider timeProvider) : base(analyticsStorage,
            sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
        }

        public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case PauseStates.Playing:
                    // Playing with no open pause does nothing.
                    if (_pauseStartTimeStamp == null)
                    {
                        break;
                    }

                    // The end time is read once, so it is used both for the span and for the
                    // last-pause stamp.
                    var pauseEndTimeStamp = _timeProvider.NowUtcWithOffset();
                    _totalPauseTime += _timeProvider.GetTimeSpan(_pauseStartTimeStamp.Value, pauseEndTimeStamp);
                    _pauseStartTimeStamp = null;
                    UpdateSessionAnalytics(a =>
                    {
                        // The count is written only when a pause ends, so a pause that is still
                        // open is not yet shown in the analytics.
                        a.PauseEventCount = _pauseCount;
                        a.PauseTotalDurationInMilliseconds =
                            Convert.ToInt32(_totalPauseTime.TotalMilliseconds);
                        a.LastPauseUnix = pauseEndTimeStamp.ToUnixTimeMilliseconds();
                    });
                    break;
                case PauseStates.Paused:
                    // A second Paused without Playing counts again and moves the start time, so
                    // the earlier open interval is never added.
                    _pauseCount++;
                    _pauseStartTimeStamp = _timeProvider.NowUtcWithOffset();
                    break;
            }

            return Task.CompletedTask;
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            _pauseCount = 0;
            _totalPauseTime = new TimeSpan();
            _pauseStartTimeStamp = null;
        }
    }
}
