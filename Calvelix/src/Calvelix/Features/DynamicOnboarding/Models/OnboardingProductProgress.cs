/*
 * Immutable progress record for one onboarding product, carrying a name and ProductId. Each state
 * change returns a modified copy through a with-expression and leaves the original unchanged; no
 * method clears IsStarted, IsFinished or IsCompleted once set.
 */
namespace Calvelix.Features.DynamicOnboarding.Models;

public record OnboardingProductProgress
{
    public required string Name { get; init; }
    public required Guid ProductId { get; init; }
    public bool IsStarted { get; init; }
    public bool IsFinished { get; init; }
    public bool IsCompleted { get; init; }
    public bool IsEnabled { get; init; }

    /// <summary>
    /// Starting also re-enables the product, undoing an earlier Disable.
    /// </summary>
    public OnboardingProductProgress Start() =>
        this with { IsStarted = true, IsEnabled = true };
    public OnboardingProductProgress Finish() => this with { IsFinished = true };
    public OnboardingProductProgress Complete() => this with { IsCompleted = true };
    public OnboardingProductProgress Disable() => this with { IsEnabled = false };
}
