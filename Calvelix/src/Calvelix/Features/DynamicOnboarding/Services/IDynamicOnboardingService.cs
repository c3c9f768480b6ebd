/*
 * Controls the overall onboarding; only Reset returns a Result, and Start and StartSurvey default
 * isResetMode to false.
 */
using FluentResults;
using Calvelix.Domain.Features.DynamicOnboarding;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services;

public interface IDynamicOnboardingService
{
    Task Start(bool isResetMode = false);
    Task StartSurvey(bool isResetMode = false);
    Task<Result> Reset();
    Task Stop();
    Task CompleteOnboardingTask(OnboardingTask task);
}
