/*
 * Contract for fetching the current antivirus survey, submitting one answer given survey, question
 * and answer ids plus text, and rejecting a survey by id.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public interface IAntivirusRateSurveyService
{
    Task<AntivirusSurvey> GetSurvey();

    Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer);

    Task<bool> RejectSurvey(Guid surveyId);
}
