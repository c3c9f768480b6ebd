/*
 * Declares async saving of SurveyAnswer records and a lookup by survey Guid that returns a
 * nullable answer.
 */
using Calvelix.Domain.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public interface IAntivirusRateSurveyRepository
    {
        Task<SurveyAnswer?> GetSurveyAnswer(Guid surveyId);
        Task SaveSurveyAnswer(SurveyAnswer answer);
    }
}
