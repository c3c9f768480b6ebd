/*
 * Immutable record holding one IsResetMode flag that every creator must set in an object
 * initializer.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record DynamicOnboardingEnded
{
    public required bool IsResetMode { get; init; }
}
