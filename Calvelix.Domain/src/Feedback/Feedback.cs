/*
 * Keeps a locally stored list of feedback questions in step with a feedback service and decides
 * when a question may be shown. On login the list is refreshed from the service, a timer starts
 * adding elapsed seconds to every stored entry, and answers already stored are sent again. A
 * question becomes eligible once its elapsed seconds reach its delay while it is still unanswered.
 * Answering, rejecting or postponing writes through storage or the service and then refreshes the
 * list, so storage is both the shared state and the hand-off between the timer and the user-facing
 * calls.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;
using ITimer = Calvelix.Domain.Concurrency.ITimer;

namespace Calvelix.Domain.Feedback
{
    public class Feedback : IListenUserLogin, IListenUserLogout
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly TimeSpan _elapsedUpdateInterval;
        private readonly ITimer _elapsedUpdateTimer;
        private readonly IFeedbackApi _feedbackApi;
        private readonly SettingsStorage _settingsStorage;
        /// <summary>
        /// Taken once from the current UI culture at construction and sent with every service call.
        /// </summary>
        private readonly string _twoLetterLanguageCode;

        public Feedback(
            TimeSpan elapsedUpdateInterval,
            ITimer elapsedUpdateTimer,
            IFeedbackApi feedbackApi,
            SettingsStorage settingsStorage
        )
        {
            _elapsedUpdateInterval = elapsedUpdateInterval;
            _elapsedUpdateTimer = elapsedUpdateTimer;
            _feedbackApi = feedbackApi;
            _settingsStorage = settingsStorage;

            _twoLetterLanguageCode = global::System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Being async void, any exception from the storage or the send and reject calls cannot be
        /// awaited by the login notifier.
        /// </summary>
        public async void OnUserLoggedIn(User user)
        {
            // Refreshing first means the stored list is up to date before the timer begins
            // updating it.
            await UpdateFeedbackEntries();
            _elapsedUpdateTimer.Start(_elapsedUpdateInterval, UpdateElapsedTime, false);

            var feedbackEntries = await this._settingsStorage.GetFeedbackEntries();
            // Every stored entry marked answered is sent again on each login, whether or not an
            // earlier send succeeded.
            foreach (var feedback in feedbackEntries.Where(feedbackEntry => feedbackEntry.Answered))
            {
                if (feedback.Rejected)
                {
                    await this._feedbackApi.RejectFeedback(
                        feedback.FeedbackId,
                        this._twoLetterLanguageCode,
                        feedback.Satisfaction ?? 1,
                        feedback.AllowContact,
                        CancellationToken.None);
                }
                else
                {
                    await this._feedbackApi.SendFeedback(
                        feedback.FeedbackId,
                        this._twoLetterLanguageCode,
                        feedback.Satisfaction ?? 1,
                        feedback.Answer,
                        feedback.AllowContact,
                        CancellationToken.None);
                }
            }
        }

        public void OnUserLoggedOut()
        {
            _elapsedUpdateTimer.Stop();
        }

        /// <summary>
        /// Check for first or default unanswered requirement and return feedback slug of it.
        /// </summary>
        public async Task<FeedbackSlug?> GetSlug()
        {
            var feedbackEntries = await this._settingsStorage.GetFeedbackEntries();
            // The refresh runs only when at least one question is eligible, and the slug below is
            // still taken from the list read before that refresh.
            if (feedbackEntries.Any(FeedbackEntryDelayElapsed))
            {
                await this.UpdateFeedbackEntries();
            }

            // A null or unknown question slug makes the parse fail, so the result is null rather
            // than an exception.
            return Enum.TryParse<FeedbackSlug>(
                value: feedbackEntries.FirstOrDefault(FeedbackEntryDelayElapsed)?.QuestionSlug,
                ignoreCase: true,
                result: out var feedbackSlug) ? feedbackSlug : default(FeedbackSlug?);
        }

        public async Task AnswerSlug(
            FeedbackSlug feedbackSlug,
            int satisfaction,
            bool allowContact,
            string answer = null)
        {
            var feedback = await answerFeedback(feedbackSlug, false, satisfaction, answer);
            // None means no eligible entry matched the slug, so nothing is sent and the list is
            // not refreshed.
            if (!feedback.HasValue)
            {
                return;
            }

            await this._feedbackApi.SendFeedback(
                feedback.Value.FeedbackId,
                this._twoLetterLanguageCode,
                satisfaction,
                answer,
                allowContact,
                CancellationToken.None);

            await this.UpdateFeedbackEntries();
        }

        public async Task RejectSlug(FeedbackSlug feedbackSlug, int? satisfaction, bool allowContact)
        {
            // Unlike answering, satisfaction may be null here and is passed through to the service
            // unchanged.
            var feedback = await answerFeedback(feedbackSlug, reject: true, satisfaction);
            if (!feedback.HasValue)
            {
                return;
            }

            await this._feedbackApi.RejectFeedback(
                feedback.Value.FeedbackId,
                this._twoLetterLanguageCode,
                satisfaction,
                allowContact,
                CancellationToken.None);

            await this.UpdateFeedbackEntries();
        }

        public async Task PostponeFeedback()
        {
            var firstOrDefaultUnansweredFeedback = await this.ReturnFirstOrDefaultUnansweredFeedback();
            // The first unanswered entry is chosen whether or not its delay has passed; the
            // refresh still runs when there is none.
            if (firstOrDefaultUnansweredFeedback != null)
            {
                await this._feedbackApi.PostponeFeedback(firstOrDefaultUnansweredFeedback.FeedbackId, CancellationToken.None);
            }

            await this.UpdateFeedbackEntries();
        }

        /// <summary>
        /// Through all feedback entries, returns first unanswered one.
        /// </summary>
        public async Task<FeedbackEntry> ReturnFirstOrDefaultUnansweredFeedback()
        {
            return (await _settingsStorage.GetFeedbackEntries()).FirstOrDefault(feedbackEntry => !feedbackEntry.Answered);
        }

        /// <summary>
        /// Finds the first eligible entry whose question slug equals the enum name ignoring case,
        /// swaps it in the list for its answered or rejected form, saves the list, and returns the
        /// entry as it was before answering, whose id the callers send.
        /// </summary>
        private async Task<Option<FeedbackEntry>> answerFeedback(
            FeedbackSlug slug,
            bool reject,
            int? satisfaction = null,
            string answer = null)
        {
            var feedbackEntries = await this._settingsStorage.GetFeedbackEntries();
            var feedbackEntry = feedbackEntries
                .Where(FeedbackEntryDelayElapsed)
                .FirstOrDefault(entry => string.Equals(entry.QuestionSlug, slug.ToString(), StringComparison.InvariantCultureIgnoreCase));
            if (feedbackEntry == null)
            {
                _logger.Error($"Could not find unanswered feedback entry for {slug.ToString()} with satisfaction {satisfaction} and answer {answer}");
                return Option<FeedbackEntry>.None;
            }

            // When not rejecting, satisfaction.Value requires a non-null satisfaction; AnswerSlug
            // always supplies one.
            feedbackEntries[feedbackEntries.IndexOf(feedbackEntry)] = reject ? feedbackEntry.AnswerRejectFeedback(satisfaction) : feedbackEntry.AnswerFeedback(satisfaction.Value, answer);
            await this._settingsStorage.SaveFeedbackEntries(feedbackEntries);
            return feedbackEntry;
        }

        /// <summary>
        /// Rebuilds the stored list from the service response: each returned feedback updates the
        /// stored entry with the same id, or becomes a new entry. Stored entries the service no
        /// longer returns are dropped.
        /// </summary>
        private async Task UpdateFeedbackEntries()
        {
            try
            {
                var feedbacks = await this._feedbackApi.GetFeedbacks(this._twoLetterLanguageCode, CancellationToken.None);
                var feedbackEntries = await this._settingsStorage.GetFeedbackEntries();
                await this._settingsStorage.SaveFeedbackEntries(
                    feedbacks
                        .Select(
                            feedback => feedbackEntries
                                .SingleOrDefault(feedbackEntry => feedbackEntry.FeedbackId == feedback.FeedbackId)
                                ?.Update(feedback.QuestionSlug, feedback.Delay, feedback.PostponedUntil) ?? new FeedbackEntry(
                                    feedback.FeedbackId,
                                    feedback.QuestionSlug,
                                    feedback.Delay,
                                    feedback.PostponedUntil
                                )
                        )
                        .ToList());
            }
            catch (DomainException)
            {
            }
        }

        private async Task UpdateElapsedTime()
        {
            var feedbackEntries = await this._settingsStorage.GetFeedbackEntries();
            // An empty list is not saved, which avoids a write on every tick before any feedback
            // arrives.
            if (!feedbackEntries.Any())
            {
                return;
            }

            await this._settingsStorage.SaveFeedbackEntries(feedbackEntries.Select(UpdateElapsed).ToList());
        }

        private FeedbackEntry UpdateElapsed(FeedbackEntry feedbackEntry)
        {
            // The interval is cut to whole seconds, so a 90.5 second interval adds 90 per tick.
            return feedbackEntry.ElapseSeconds((int)this._elapsedUpdateInterval.TotalSeconds);
        }

        /// <summary>
        /// Example: with a delay of 300 and a 60 second interval, an unanswered entry becomes
        /// eligible after the fifth tick, when elapsed reaches 300.
        /// </summary>
        private static bool FeedbackEntryDelayElapsed(FeedbackEntry feedbackEntry)
        {
            return feedbackEntry.ElapsedSeconds >= feedbackEntry.Delay && !feedbackEntry.Answered;
        }
    }
}
