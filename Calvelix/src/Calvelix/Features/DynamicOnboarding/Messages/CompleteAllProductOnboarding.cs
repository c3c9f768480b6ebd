namespace Calvelix.Features.DynamicOnboarding.Messages;

/// <summary>
/// Marks all product onboardings complete.
/// </summary>
/// <param name="DoNotCompleteLast">Do not mark last onboarding complete.</param>
public record CompleteAllProductOnboarding
{
    /// <summary>
    /// Do not mark last onboarding complete.
    /// </summary>
    public required bool DoNotCompleteLast { get; init; }
}
