/*
 * Onboarding survey step: Start takes an optional reset mode, and Complete receives an
 * OnboardingSurvey.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services;

public interface IDynamicOnboardingSurveyService
{
    Task Start(bool isResetMode = false);
    Task Complete(OnboardingSurvey survey);
}
