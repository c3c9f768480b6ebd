/*
 * Holds one immutable feedback entry: its identity, question, delay, optional postponement,
 * elapsed time and answer outcome. Properties are get-only, so every change goes through Update,
 * ElapseSeconds, AnswerFeedback or AnswerRejectFeedback. Each returns a new entry with the same
 * FeedbackId and copies of the unchanged values, so callers must keep the returned instance.
 */
using System;

namespace Calvelix.Domain.Feedback
{
    public class FeedbackEntry
    {
        /// <summary>
        /// ElapsedSeconds starts at 0, the three flags at false, and Satisfaction and Answer at
        /// null.
        /// </summary>
        public FeedbackEntry(Guid feedbackId, string questionSlug,
            int delay, DateTime? postponedUntil) {

            FeedbackId = feedbackId;
            QuestionSlug = questionSlug;
            Delay = delay;
            PostponedUntil = postponedUntil;
        }

        public FeedbackEntry(Guid feedbackId, string questionSlug,
            int delay, int elapsedSeconds, bool answered, bool rejected,
            int? satisfaction, string answer, bool allowContact,
            DateTime? postponedUntil) : this(feedbackId, questionSlug, delay, postponedUntil) {

            ElapsedSeconds = elapsedSeconds;
            Answered = answered;
            Rejected = rejected;
            Satisfaction = satisfaction;

            Answer = answer;
            AllowContact = allowContact;
        }

        public Guid FeedbackId { get; }
        public string QuestionSlug { get; }

        public int Delay { get; }

        public int ElapsedSeconds { get; }

        public bool Answered { get; }

        public bool Rejected { get; }

        public int? Satisfaction { get; }
        public DateTime? PostponedUntil { get; }
        public bool AllowContact { get; }
        public string Answer { get; }

        /// <summary>
        /// Keeps elapsed time and answer state; only the question, delay and postponement are
        /// replaced.
        /// </summary>
        public FeedbackEntry Update(string questionSlug, int delay,
            DateTime? postponedUntil) {

            return new FeedbackEntry(FeedbackId, questionSlug, delay,
                ElapsedSeconds, Answered, Rejected, Satisfaction, Answer,
                AllowContact, postponedUntil);
        }

        /// <summary>
        /// Adds to the running total, e.g. 30 plus 15 gives 45; nothing bounds the input, so a
        /// negative value lowers it.
        /// </summary>
        public FeedbackEntry ElapseSeconds(int seconds) {
            return new FeedbackEntry(FeedbackId, QuestionSlug, Delay,
                ElapsedSeconds + seconds, Answered, Rejected, Satisfaction, Answer,
                AllowContact, PostponedUntil);
        }

        /// <summary>
        /// Sets Answered and clears Rejected, so an entry rejected earlier becomes answered.
        /// </summary>
        public FeedbackEntry AnswerFeedback(int satisfaction, string answer) {
            return new FeedbackEntry(FeedbackId, QuestionSlug, Delay,
                ElapsedSeconds, true, false, satisfaction, answer, AllowContact, PostponedUntil);
        }

        /// <summary>
        /// Rejection also counts as answered, discards any earlier answer text and accepts a null
        /// satisfaction.
        /// </summary>
        public FeedbackEntry AnswerRejectFeedback(int? satisfaction) {
            return new FeedbackEntry(FeedbackId, QuestionSlug, Delay,
                ElapsedSeconds, true, true, satisfaction, null, AllowContact, PostponedUntil);
        }
    }
}
