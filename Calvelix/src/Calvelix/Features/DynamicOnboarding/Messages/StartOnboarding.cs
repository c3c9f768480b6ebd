/*
 * Positional record pairing a list of OnboardingProduct items with a day-one flag; equality
 * compares the list by reference.
 */
using Calvelix.Domain.Features.DynamicOnboarding;

namespace Calvelix.Features.DynamicOnboarding.Messages;

public record StartOnboarding(List<OnboardingProduct> OnboardingProducts, bool IsDay1Onboarding);
