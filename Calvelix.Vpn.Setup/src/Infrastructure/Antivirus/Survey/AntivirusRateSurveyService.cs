/*
 * Fetches the survey named "Antivirus_review" through the survey API client and maps it only when
 * the API marks it active, while rejections and answers go straight to the same client, with no
 * way to cancel any call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API;
using Calvelix.API.Clients;
using Calvelix.API.Models.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public class AntivirusRateSurveyService : IAntivirusRateSurveyService
    {
        private readonly ISurveyApiClient _apiClient;

        public AntivirusRateSurveyService(ISurveyApiClient apiClient)
        {
            _apiClient = apiClient;
        }
        public async Task<AntivirusSurvey> GetSurvey()
        {
            var survey = await _apiClient.GetSurvey("Antivirus_review", CancellationToken.None);

            // A null survey makes IsActive null, which is not equal to true, so the first branch
            // already returns null; an inactive survey also yields null.
            return IsSurveyValid(survey) == false
                ? null
                : survey != null ? SurveyMapper.MapToAntivirusSurvey(survey) : null;
        }

        public async Task<bool> RejectSurvey(Guid surveyId)
        {
            return await _apiClient.RejectSurvey(surveyId, CancellationToken.None);
        }

        public async Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer)
        {
            return await _apiClient.SubmitAnswer(surveyId, questionId, answerId, answer, CancellationToken.None);
        }

        private static bool IsSurveyValid(Calvelix.API.Models.Survey.Survey survey)
        {
            return survey?.IsActive == true;
        }
    }
}
