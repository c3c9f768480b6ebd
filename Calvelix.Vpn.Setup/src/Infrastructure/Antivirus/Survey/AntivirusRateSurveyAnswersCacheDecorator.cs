/*
 * Wraps another survey service and keeps each survey's rejection and answers in a repository. Each
 * one is saved before it is forwarded to the inner service and saved again after the inner service
 * reports success. GetSurvey uses those stored records to resend unconfirmed rejections or
 * answers, and to hide a survey the user already dealt with, so forwarding is retried on a later
 * fetch.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public class AntivirusRateSurveyAnswersCacheDecorator : IAntivirusRateSurveyService
    {
        private readonly IAntivirusRateSurveyRepository _repository;
        private readonly IAntivirusRateSurveyService _innerService;

        public AntivirusRateSurveyAnswersCacheDecorator
        (
            IAntivirusRateSurveyService innerService,
            IAntivirusRateSurveyRepository repository
        )
        {
            _innerService = innerService;
            _repository = repository;
        }

        public async Task<AntivirusSurvey> GetSurvey()
        {
            AntivirusSurvey antivirusSurvey = await _innerService.GetSurvey();
            // The survey is returned only when the stored record gives nothing to replay or hide;
            // for example, a record with no answer to the first question yields false here, so the
            // survey is shown.
            if (antivirusSurvey != null && !await AnswerRequestedQuestions(antivirusSurvey)) return antivirusSurvey;
            return null;
        }

        private async Task<bool> AnswerRequestedQuestions(AntivirusSurvey antivirusSurvey)
        {
            SurveyAnswer answers = await _repository.GetSurveyAnswer(antivirusSurvey.Id);
            if (answers == null) return false;
            if (answers.IsSubmitted) return true;
            if (answers.IsRejected)
            {
                // A rejection saved locally but not yet confirmed is forwarded again, and the
                // survey is hidden whether or not that succeeds.
                await RejectSurvey(answers.SurveyId);
                return true;
            }
            // Without a stored answer to the first question the survey is shown again; once that
            // answer exists, the second answer is replayed if present and the survey is hidden
            // even when it is missing.
            if (!await SolveAnswer(answers, antivirusSurvey.HowSafeDoYouFeelQuestion.Id)) return false;
            await SolveAnswer(answers, antivirusSurvey.CanYouTellUsWhyQuestion.Id);
            return true;
        }

        public async Task<bool> RejectSurvey(System.Guid surveyId)
        {
            SurveyAnswer survey = await _repository.GetSurveyAnswer(surveyId) ??
                                  new SurveyAnswer(surveyId, isRejected: false, answer: null, isSubmitted: false);
            survey.Reject();
            // Saving before the inner call keeps the rejection if the call fails or returns false,
            // so GetSurvey can retry it later.
            await _repository.SaveSurveyAnswer(survey);
            if (await _innerService.RejectSurvey(surveyId))
            {
                survey.Submit();
                await _repository.SaveSurveyAnswer(survey);
                return true;
            }
            return false;
        }

        public async Task<bool> SubmitAnswer(System.Guid surveyId, System.Guid questionId, System.Guid answerId, string answer)
        {
            SurveyAnswer survey = await _repository.GetSurveyAnswer(surveyId)
                                 ?? new SurveyAnswer(surveyId, isRejected: false, answer: null, isSubmitted: false);
            survey.Answer(questionId, answerId, answer);
            await _repository.SaveSurveyAnswer(survey);
            if (await _innerService.SubmitAnswer(surveyId, questionId, answerId, answer))
            {
                survey.Submit(questionId);
                await _repository.SaveSurveyAnswer(survey);
                return true;
            }
            return false;
        }

        private async Task<bool> SolveAnswer(SurveyAnswer answers, System.Guid questionId)
        {
            QuestionAnswer questionAnswer = GetAnswerByQuestionId(answers.Answers, questionId);
            if (questionAnswer == null) return false;
            if (questionAnswer.IsSubmitted) return true;
            // The resend result is ignored, so a failed replay still counts as solved.
            await SubmitAnswer(answers.SurveyId, questionId, questionAnswer.AnswerId, questionAnswer.Answer);
            return true;
        }

        private static QuestionAnswer GetAnswerByQuestionId(IReadOnlyDictionary<System.Guid, QuestionAnswer> answers, System.Guid questionId)
        {
            answers.TryGetValue(questionId, out QuestionAnswer answer);
            return answer;
        }
    }
}
