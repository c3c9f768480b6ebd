/*
 * Stores a user rating record whenever feedback is submitted for the most recently finished VPN
 * session. HandleSessionEnd remembers the last non-blank session id. The FeedbackSubmitted
 * handler, subscribed in the constructor, uses that id to add a Ready UserRatingStatistics record
 * to its own repository. Before adding, it counts Ready records, raises an analytics event above
 * TooManySessionsWarningThreshold and prunes once MaxStoredSessions is reached. Feedback that
 * arrives before any session has ended is ignored.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Feedback;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.Vpn.VpnSessionStatistics.Options;
using VpnStatisticsModel =
    Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnStatisticsModel<
        Calvelix.Persistence.Contracts.VpnSessionAnalytics.UserRatingStatistics>;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class UserRatingTracker : AnalyticsTracker
{
    static private readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IConnectionRating _connectionRating;
    private readonly ITimeProvider _timeProvider;
    private readonly IVpnStatisticsRepository<UserRatingStatistics> _userRatingStatsRepository;
    private readonly SessionAnalyticsOptions _options;
    private readonly IAnalyticsLogger _analyticsLogger;

    /// <summary>
    /// Written by HandleSessionEnd and read by the feedback handler. It stays null until a session
    /// with a non-blank id ends and is kept after use, so later feedback is attributed to the same
    /// session.
    /// </summary>
    private string _lastSessionId;

    public UserRatingTracker(
        IUserRatingStatisticsRepository userRatingStatsRepository,
        IVpnSessionAnalyticsRepository vpnSessionStatsRepository,
        ISessionAnalyticsTracker sessionTracker,
        IConnectionRating connectionRating,
        ITimeProvider timeProvider,
        SessionAnalyticsOptions options,
        IAnalyticsLogger analyticsLogger)
        : base(vpnSessionStatsRepository, sessionTracker)
    {
        _connectionRating = connectionRating;
        _timeProvider = timeProvider;
        _userRatingStatsRepository = userRatingStatsRepository;
        _options = options;
        _analyticsLogger = analyticsLogger;
        
        _connectionRating.FeedbackSubmitted += OnFeedbackSubmitted;
    }

    protected override Task HandleSessionEnd(AnalyticsSessionFinished message)
    {
        // A blank id leaves the previous session id in place rather than clearing it.
        if (string.IsNullOrWhiteSpace(message.SessionId))
        {
            return Task.CompletedTask;
        }

        _lastSessionId = message.SessionId;
        return Task.CompletedTask;
    }

    /// <summary>
    /// As an async void method this has no task for the event raiser to observe, so the catch keeps
    /// exceptions from the count, prune and add steps inside the handler, where they are only
    /// logged.
    /// </summary>
    private async void OnFeedbackSubmitted(FeedbackData data)
    {
        try
        {
            // Read once into a local so the same id is used across the awaits below.
            var sessionId = _lastSessionId;
            if (!string.IsNullOrWhiteSpace(sessionId))
            {
                await TryDeleteUserRatingAboveThreshold();
                var userRatingStats = CreateUserRatingStats(sessionId, data);
                await _userRatingStatsRepository.AddStatistics(userRatingStats);
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to add user rating stats");
        }
    }

    private VpnStatisticsModel CreateUserRatingStats(string sessionId, FeedbackData data)
    {
        var created = _timeProvider.NowUtc();
        var offsetNow = _timeProvider.NowUtcWithOffset();
        return new VpnStatisticsModel
        {
            SessionId = sessionId,
            CreatedOn = created,
            Data = CreateUserRatingStatistics(sessionId, data, offsetNow),
            State = VpnStatisticsState.Ready
        };
    }
    
    private static UserRatingStatistics CreateUserRatingStatistics(
        string sessionId, 
        FeedbackData data, 
        DateTimeOffset offsetNow)
    {
        return new UserRatingStatistics
        {
            SessionId = sessionId,
            EventCount = 1,
            NegativeCount = !data.Like ? 1 : 0,
            NegativeReason = data.Tag,
            NegativeComment = data.Feedback,
            LastUnix = offsetNow.ToUnixTimeMilliseconds(),
        };
    }
    
    private async Task TryDeleteUserRatingAboveThreshold()
    {
        var readyCount = await _userRatingStatsRepository.GetReadySessionAnalyticsCount();
        LogMoreThan30SessionObjects(readyCount);
        // Pruning starts at the limit itself: with MaxStoredSessions of 50, a count of 49 returns
        // here and a count of 50 prunes.
        if (readyCount < _options.MaxStoredSessions)
        {
            return;
        }

        // Passes MarkedForDeletion with a cutoff of now minus ReadyToSendInterval, then purges
        // marked records; the returned value is discarded.
        await _userRatingStatsRepository.GetReadyStatisticsWithUpdatedState(
            VpnStatisticsState.MarkedForDeletion,
            _timeProvider.NowUtc().Subtract(_options.ReadyToSendInterval));
        await _userRatingStatsRepository.DeleteStatisticsMarkedForDeletion();
    }

    private void LogMoreThan30SessionObjects(int readyCount)
    {
        if (readyCount > _options.TooManySessionsWarningThreshold)
        {
            _analyticsLogger.Event("Vpn_SessionAnalytics_MoreThan30SessionObjects");
        }
    }
}
