/*
 * Fetches the antivirus rating survey from the survey API by a fixed slug and maps it to an
 * AntivirusSurvey. It also forwards rejections and answers to the same API. Every call passes
 * CancellationToken.None, so callers cannot cancel them.
 */
using Calvelix.API.Clients;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public class AntivirusRateSurveyService : IAntivirusRateSurveyService
{
    private const string SurveySlug = "antivirus-rate";
    private readonly ISurveyApiClient _client;

    public AntivirusRateSurveyService(ISurveyApiClient apiClient)
    {
        _client = apiClient;
    }

    public async Task<AntivirusSurvey?> GetSurvey()
    {
        var response = await _client.GetSurvey(SurveySlug, CancellationToken.None);

        // A null response, or one whose IsActive is not true, returns null before mapping. An
        // active survey can still map to null when one of its questions is missing.
        if (!IsSurveyActive(response))
        {
            return null;
        }

        return response?.MapToAntivirusSurvey();
    }

    public async Task<bool> RejectSurvey(Guid surveyId)
    {
        return await _client.RejectSurvey(surveyId, CancellationToken.None);
    }

    public async Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer)
    {
        return await _client.SubmitAnswer(
            surveyId,
            questionId,
            answerId,
            answer,
            CancellationToken.None);
    }

    private static bool IsSurveyActive(API.Models.Survey.Survey? survey)
    {
        // The pattern "is true" makes both a null survey and a false flag count as inactive.
        return survey?.IsActive is true;
    }
}
