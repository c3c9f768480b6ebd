/*
 * Onboarding task progress states; NotStarted comes first and is the default value.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Enums;

public enum OnboardingTaskStatuses
{
    NotStarted,
    InProgress,
    Skipped,
    Completed
}
