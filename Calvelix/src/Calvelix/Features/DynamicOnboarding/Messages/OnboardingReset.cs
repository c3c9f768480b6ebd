/*
 * Empty record whose instances carry no data and all compare equal to one another.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record OnboardingReset;
