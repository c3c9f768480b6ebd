/*
 * Read-only flags for the current onboarding: active, single-product, and day-one.
 */
namespace Calvelix.Features.DynamicOnboarding.Managers;

public interface IDynamicOnboardingStateManager
{
    bool IsOnboardingActive { get; }
    bool IsSingleProductOnboarding { get; }
    bool IsDay1Onboarding { get; }
}
