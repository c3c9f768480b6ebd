/*
 * Ties user feedback about a connection to the most recently ended analytics session and stores it
 * as its own user rating record. The constructor subscribes to the rating source's feedback event,
 * and the session-end override remembers the id of the session that ended. Each submission then
 * trims storage to the configured cap before adding one record for that id. Feedback that arrives
 * before any session with a non-blank id has ended is dropped.
 */
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.Feedback;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class UserRatingTracker : AnalyticsTracker
    {
        #region Fields

        private readonly IConnectionRating _connectionRating;
        private readonly ITimeProvider _timeProvider;
        private readonly IAnalyticsDataStorage _analyticsData;
        private readonly SessionAnalyticsOptions _options;
        private readonly IAnalyticsLogger _analyticsLogger;
        private string _lastSessionId;

        #endregion

        #region Constructors

        public UserRatingTracker(IAnalyticsDataStorage analyticsStorage, 
            ISessionAnalyticsTracker sessionTracker, 
            IConnectionRating connectionRating, 
            ITimeProvider timeProvider, 
            SessionAnalyticsOptions options,
            IAnalyticsLogger analyticsLogger) : base(analyticsStorage, sessionTracker)
        {
            this._connectionRating = connectionRating;
            this._timeProvider = timeProvider;
            this._analyticsData = analyticsStorage;
            this._options = options;
            this._analyticsLogger = analyticsLogger;

            this._connectionRating.FeedbackSubmitted += this.OnFeedbackSubmitted;
        }

        #endregion

        protected override void HandleSessionEnd(AnalyticsSessionEnded message)
        {
            if (string.IsNullOrWhiteSpace(this.SessionId))
            {
                return;
            }
            // A blank id leaves the previous value in place, so later feedback still attaches to
            // the last session that had an id.
            this._lastSessionId = this.SessionId;
        }

        private void OnFeedbackSubmitted(FeedbackData feedbackData)
        {
            if (string.IsNullOrWhiteSpace(this._lastSessionId))
            {
                return;
            }

            this.TryDeleteUserRatingAboveThreshold();

            // Each submission adds a new record with EventCount 1. NegativeCount is 0 for a like
            // and 1 otherwise, while the tag and comment are stored either way.
            this._analyticsData.AddUserRatingAnalytics(new UserRatingAnalytics
            {
                Id = _lastSessionId,
                EventCount = 1,
                NegativeCount = feedbackData.Like ? 0 : 1,
                NegativeReason = feedbackData.Tag,
                NegativeComment = feedbackData.Feedback,
                LastUnix = this._timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds()
            }, this.LogFailedToAddSessionObject);
        }

        private void TryDeleteUserRatingAboveThreshold()
        {
            var userRatingCount = this._analyticsData.GetUserRatingAnalyticsCount();
            this.LogMoreThan30SessionObjects(userRatingCount);


            // Deleting one record once the count has reached the cap keeps storage from growing
            // past it. With a cap of 30 and 30 stored, one record is removed and the following add
            // brings the count back to 30.
            if (userRatingCount >= this._options.MaxStoredSessions)
            {
                this._analyticsData.DeleteOldestUserRating();
            }
        }

        private void LogMoreThan30SessionObjects(int analyticsCount)
        {
            if (analyticsCount > this._options.ManySessionsWarningThreshold)
            {
                this._analyticsLogger.Event("Vpn_Session_MoreThan30SessionObjects");
            }
        }

        private void LogFailedToAddSessionObject() => 
            this._analyticsLogger.Event("Vpn_Session_FailedToAddSessionObject");
    }
}
