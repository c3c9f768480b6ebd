/*
 * Status of a single onboarding screen: not started, skipped, or completed.
 */
namespace Calvelix.Features.DynamicOnboarding.Enums;

public enum OnboardingScreenStatuses
{
    NotStarted,
    Skipped,
    Completed
}
