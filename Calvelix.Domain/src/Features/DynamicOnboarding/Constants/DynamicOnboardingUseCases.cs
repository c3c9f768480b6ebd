/*
 * Holds the onboarding use case string "streaming".
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Constants;

public static class DynamicOnboardingUseCases
{
    public const string Streaming = "streaming";
}
