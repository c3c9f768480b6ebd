/*
 * Completion level of one product's onboarding, exposed by
 * IProductOnboardingService.CompletionStatus.
 */
namespace Calvelix.Features.DynamicOnboarding.Enums;

public enum ProductOnboardingCompletionStatus
{
    NotCompleted, PartiallyCompleted, Completed
}
