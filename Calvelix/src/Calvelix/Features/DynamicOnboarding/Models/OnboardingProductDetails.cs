namespace Calvelix.Features.DynamicOnboarding.Models;

/// <summary>
/// Contains details about a given product that are relevant for product onboarding.
/// </summary>
public record OnboardingProductDetails
{
    /// <summary>
    /// Gets name of the product extracted from one of its pages.
    /// </summary>
    public required string ProductName { get; init; }

    /// <summary>
    /// Gets whether the product is available in the given context.
    /// Returns <see langword="false"/> if the product is not available within the context.
    /// Always returns <see langword="true"/> for the context-free products.
    /// </summary>
    public required bool IsAvailable { get; init; }

    /// <summary>
    /// Gets a value indicating whether the product has already been presented to and accepted by the user.
    /// </summary>
    public required bool IsAlreadyOnboarded { get; init; }
}
