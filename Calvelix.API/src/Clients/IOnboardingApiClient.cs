using FluentResults;
using Calvelix.API.Models.Onboarding;

namespace Calvelix.API.Clients;

public interface IOnboardingApiClient
{
    Task<Result<SurveyDto>> GetOnboardingSurvey();

    Task<Result> SendOnboardingSurveyAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer);

    Task<Result> CloseOnboardingSurvey(Guid surveyId);

    /// <summary>
    /// deviceId and group select the onboarding products. Every call reports failure through its
    /// Result.
    /// </summary>
    Task<Result<List<OnboardingProductDto>>> GetOnboardingProducts(string deviceId, string group);

    Task<Result> CompleteOnboardingTasks(CompleteOnboardingDto dto);

    Task<Result> ResetOnboarding(string deviceId);
}
