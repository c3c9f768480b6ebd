/*
 * One answer to a survey question, with an id and text; after construction only Submit changes the
 * submitted flag, and only to true.
 */
using System;

namespace Calvelix.Domain.Survey
{
    public class QuestionAnswer
    {
        public QuestionAnswer(Guid answerId, string answer, bool isSubmitted = false)
        {
            AnswerId = answerId;
            Answer = answer;
            IsSubmitted = isSubmitted;
        }

        public Guid AnswerId { get; }
        public string Answer { get; }
        public bool IsSubmitted { get; private set; }

        public void Submit()
        {
            IsSubmitted = true;
        }
    }
}
