/*
 * One recorded answer to a survey question, identified by answerId and holding its text.
 */
using System;

namespace Calvelix.Domain.Survey
{
    public class QuestionAnswer
    {
        private readonly Guid _answerId;
        private readonly string _answer;
        private bool _submitted;

        public QuestionAnswer(Guid answerId, string answer, bool isSubmitted = false)
        {
            _answerId = answerId;
            _answer = answer;

            IsSubmitted = isSubmitted;
        }

        public Guid AnswerId => _answerId;

        public string Answer => _answer;

        /// <summary>
        /// Submission state only moves to true: the setter is private and Submit is the only public
        /// way to change it, so nothing resets it.
        /// </summary>
        public bool IsSubmitted
        {
            get => _submitted;
            private set => _submitted = value;
        }

        public void Submit()
        {
            IsSubmitted = true;
        }
    }
}
