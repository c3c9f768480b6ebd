/*
 * Collects answers to one survey, keyed by question id, or records that the survey was rejected.
 * Rejecting clears the answers and makes later Answer calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Survey
{
    public class SurveyAnswer
    {
        private bool _isSubmitted;
        public SurveyAnswer(Guid surveyId, bool isRejected = false, Dictionary<Guid, QuestionAnswer> answers = null, bool isSubmitted = false)
        {
            SurveyId = surveyId;
            IsRejected = isRejected;
            IsSubmitted = isSubmitted;
            Answers = answers ?? new Dictionary<Guid, QuestionAnswer>();
        }

        public Guid SurveyId { get; }

        public bool IsRejected { get; private set; }

        public bool IsAnswered => IsRejected || Answers.Any();

        public bool IsSubmitted
        {
            // A rejected survey counts as submitted only once Submit() has set the stored flag;
            // otherwise every stored answer must be submitted, and an empty dictionary never
            // counts. Example: two answers with only one submitted gives false.
            get => IsRejected && _isSubmitted || Answers.Any() && Answers.All(a => a.Value.IsSubmitted);
            private set => _isSubmitted = value;
        }

        public Dictionary<Guid, QuestionAnswer> Answers { get; }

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

            // Answering the same question again replaces the earlier answer with a new,
            // unsubmitted one.
            Answers[questionId] = new QuestionAnswer(answerId, answer, false);
        }

        public void Reject()
        {
            IsRejected = true;
            Answers.Clear();
        }
    }
}
