using Calvelix.API.Models.Survey;

namespace Calvelix.API.Clients;

public interface ISurveyApiClient
{
    /// <summary>
    /// Surveys are fetched by slug but answered and rejected by their Guid ids.
    /// </summary>
    Task<Survey> GetSurvey(string slug, CancellationToken cancellationToken);

    Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer, CancellationToken cancellationToken);

    Task<bool> RejectSurvey(Guid surveyId, CancellationToken cancellationToken);
}
