/*
 * On session end, writes the disconnect intent time, its trigger label and the disconnected time
 * into the session analytics.
 */
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class DisconnectAnalyticsTracker : AnalyticsTracker
    {
        private readonly ITimeProvider _timeProvider;

        public DisconnectAnalyticsTracker(
            IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider)
            : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
        }

        protected override void HandleSessionEnd(AnalyticsSessionEnded message)
        {
            // A canceled end records nothing, so any disconnect fields written earlier stay as
            // they were.
            if (message.IsCanceled)
            {
                return;
            }
            
            UpdateSessionAnalytics(a =>
            {
                // The two timestamps are read in separate calls, so they can differ by a few
                // milliseconds.
                a.DisconnectIntentUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                a.DisconnectIntentTrigger = message.AnalyticsLabel;
                a.DisconnectedUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            });
        }
    }
}
