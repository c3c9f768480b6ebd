/*
 * Collects answers to one survey, keyed by question id, and tracks rejection and submission;
 * IsAnswered and IsSubmitted are recomputed from that state on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Survey
{
    public class SurveyAnswer
    {
        private bool _submitted;
        private readonly Guid _surveyId;
        private bool _rejected;
        private readonly Dictionary<Guid, QuestionAnswer> _answers;

        public SurveyAnswer(Guid surveyId, bool isRejected = false, Dictionary<Guid, QuestionAnswer> answers = null, bool isSubmitted = false)
        {
            _surveyId = surveyId;
            IsRejected = isRejected;
            IsSubmitted = isSubmitted;
            // A supplied dictionary is kept by reference, so later changes the caller makes to it
            // show up here.
            _answers = answers ?? new Dictionary<Guid, QuestionAnswer>();
        }

        public Guid SurveyId => _surveyId;

        public bool IsRejected
        {
            get => _rejected;
            private set => _rejected = value;
        }

        public bool IsAnswered =>
            IsRejected || Answers.Any();

        public bool IsSubmitted
        {
            // Unless the survey is rejected, the stored flag is ignored: with two answers, one
            // submitted, this is false until Submit(questionId) marks the other; with no answers
            // it stays false.
            get => (IsRejected && _submitted)
                || (Answers.Any() && Answers.All(kp => kp.Value.IsSubmitted));
            private set => _submitted = value;
        }

        public Dictionary<Guid, QuestionAnswer> Answers => _answers;

        public void Submit(Guid questionId)
        {
            // An unknown question id is ignored.
            if (Answers.TryGetValue(questionId, out var answer))
            {
                answer.Submit();
            }
        }

        public void Submit()
        {
            IsSubmitted = true;
        }

        public void Answer(Guid questionId, Guid answerId, string answer)
        {
            if (IsRejected)
            {
                return;
            }
            // Replaces any earlier answer to the same question with a new, unsubmitted one.
            Answers[questionId] = new QuestionAnswer(answerId, answer);
        }

        public void Reject()
        {
            IsRejected = true;
            // With the answers cleared, a rejected survey counts as answered only through
            // IsRejected.
            Answers.Clear();
        }
    }
}
