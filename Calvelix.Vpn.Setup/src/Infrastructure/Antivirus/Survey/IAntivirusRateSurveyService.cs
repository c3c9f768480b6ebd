/*
 * Declares a fetch of a nullable AntivirusSurvey, plus reject and answer-submit calls keyed by
 * Guids that return a bool.
 */
namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public interface IAntivirusRateSurveyService
    {
        Task<AntivirusSurvey?> GetSurvey();
        Task<bool> RejectSurvey(Guid surveyId);
        Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer);
    }
}
