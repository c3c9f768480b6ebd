/*
 * Calls the onboarding and survey endpoints and turns every outcome into a FluentResults Result.
 * Each public method wraps its request in a try block. A thrown exception, including a timeout or
 * a cancellation, therefore comes back as a failed Result that carries only the exception's
 * message. Endpoint paths are fixed in the constructor. The survey answer and close calls append
 * the survey id to the shared survey path, and product lookups build their URL through
 * CombineOnboardingProductsUrl.
 */
using FluentResults;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Models.Onboarding;

namespace Calvelix.API
{
    public class OnboardingApiClient : IOnboardingApiClient
    {
        readonly HttpClient _httpClient;
        private readonly string _onboardingSurveyEndpoint;
        private readonly string _surveyEndpoint;
        private readonly string _onboardingEndpoint;
        private readonly string _onboardingCompletedEndpoint;
        private readonly string _onboardingResetEndpoint;

        public OnboardingApiClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
            // The leading slash makes each path resolve from the host root of the client's
            // BaseAddress, dropping any path segment the base address has.
            _onboardingSurveyEndpoint = "/v1/proposal/survey/onboarding";
            _surveyEndpoint = "/v1/proposal/survey";
            _onboardingEndpoint = "/v2/proposal/onboarding";
            _onboardingCompletedEndpoint = "/v1/proposal/onboarding/completed";
            _onboardingResetEndpoint = "/v1/proposal/onboarding/reset";
        }

        public async Task<Result<SurveyDto>> GetOnboardingSurvey()
        {
            try
            {
                using var response = await _httpClient.GetAsync(_onboardingSurveyEndpoint);
                return await response.ToResult<SurveyDto>();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> SendOnboardingSurveyAnswer(Guid surveyId, Guid questionId,
            Guid answerId, string answer)
        {
            // The survey id becomes a path segment. A Guid's text has only hex digits and dashes,
            // so it needs no escaping.
            var endpoint = $"{_surveyEndpoint}/{surveyId}";
            var body = new SubmitSurveyAnswerDto(questionId, answerId, answer);

            try
            {
                using var response = await _httpClient.PostFromJsonEncodedContentAsync(endpoint, body);
                return response.ToResult();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result> CloseOnboardingSurvey(Guid surveyId)
        {
            try
            {
                // Closing a survey posts an empty request to the survey's close sub-path.
                using var response = await _httpClient.PostWithoutContentAsync($"{_surveyEndpoint}/{surveyId}/close");
                return response.ToResult();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result<List<OnboardingProductDto>>> GetOnboardingProducts(string deviceId, string group)
        {
            try
            {
                var endpoint = CombineOnboardingProductsUrl(deviceId, group);
                using var response = await _httpClient.GetAsync(endpoint);
                return await response.ToResult<List<OnboardingProductDto>>();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> CompleteOnboardingTasks(CompleteOnboardingDto dto)
        {
            try
            {
                using var response = await _httpClient.PostFromJsonEncodedContentAsync(_onboardingCompletedEndpoint, dto);
                return response.ToResult();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        public async Task<Result> ResetOnboarding(string deviceId)
        {
            try
            {
                // The deviceId is appended as it is: for "abc" the request goes to
                // /v1/proposal/onboarding/reset/abc with no body.
                using var response = await _httpClient.PostAsync(_onboardingResetEndpoint + "/" + deviceId, null);
                return response.ToResult();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        /// <summary>
        /// Builds the per-device products path and adds the group filter only when a group is
        /// given. For deviceId "abc" and group "beta" it returns
        /// /v2/proposal/onboarding/abc?group=beta. A null, empty or whitespace-only group gives
        /// /v2/proposal/onboarding/abc.
        /// </summary>
        private string CombineOnboardingProductsUrl(string deviceId, string group)
        {
            var endpoint = _onboardingEndpoint + "/" + deviceId;
            if (string.IsNullOrWhiteSpace(group))
            {
                return endpoint;
            }

            return endpoint + "?group=" + group;
        }
    }
}
