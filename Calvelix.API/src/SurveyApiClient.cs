/*
 * Reads a survey by slug, and posts answers or a rejection for a survey id, through an injected
 * HttpClient. The caller's cancellation token is passed to each request. Nothing is caught, so
 * transport errors and cancellation surface as exceptions. A completed request with a non-success
 * status becomes false.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Models.Survey;

namespace Calvelix.API
{
    public class SurveyApiClient : ISurveyApiClient
    {
        readonly HttpClient _httpClient;

        public SurveyApiClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<Survey> GetSurvey(string slug, CancellationToken cancellationToken)
        {
            string endpoint = "v1/proposal/survey/" + slug;
            // The slug is concatenated into the path unescaped, so it has to be a single valid
            // path segment already.
            return await _httpClient.GetAsync<Survey>(endpoint, cancellationToken);
        }

        public async Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, 
            Guid answerId, string answer, CancellationToken cancellationToken)
        {
            string endpoint = $"v1/proposal/survey/{surveyId}";

            var body = new SurveyAnswer()
            {
                QuestionId = questionId,
                AnswerId = answerId,
                Answer = answer
            };

            var response = await _httpClient.PostFromJsonEncodedContentAsync(endpoint, body, cancellationToken);
            return response.IsSuccessStatusCode;
        }

        public async Task<bool> RejectSurvey(Guid surveyId, CancellationToken cancellationToken)
        {
            string endpoint = $"v1/proposal/survey/{surveyId}/close";
            // A rejection posts no content to the survey's close sub-path.
            var response = await _httpClient.PostAsync(endpoint, null, cancellationToken);
            return response.IsSuccessStatusCode;
        }
    }
}
