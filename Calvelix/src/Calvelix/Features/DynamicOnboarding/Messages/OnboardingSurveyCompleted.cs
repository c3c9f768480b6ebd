/*
 * Positional record whose IsResetMode flag is false by default; two instances are equal when their
 * flags match.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record OnboardingSurveyCompleted(bool IsResetMode = false);
