using System;

namespace Calvelix.Features.DynamicOnboarding.Options;

/// <summary>
/// Global dynamic onboarding options.
/// </summary>
/// <param name="ForceOnboardingReset">Reset onboarding for all users.</param>
/// <param name="OnboardingRefreshInterval">How often to check if recurring onboarding is needed.</param>
/// <param name="AreUsabilityImprovementsEnabled">Tweak onboarding behavior for better ux.</param>
public record DynamicOnboardingOptions
{
    /// <summary>
    /// Configuration section for options - <see cref="DynamicOnboardingOptions"/>.
    /// </summary>
    public const string ConfigurationSection = $"DynamicOnboardingOptions";

    /// <summary>
    /// Reset onboarding for all users.
    /// </summary>
    public required bool ForceOnboardingReset { get; init; }

    /// <summary>
    /// How often to check if recurring onboarding is needed.
    /// </summary>
    public required TimeSpan OnboardingRefreshInterval { get; init; }

    /// <summary>
    /// Tweak onboarding behavior for better ux.
    /// </summary>
    public required bool AreUsabilityImprovementsEnabled { get; init; }
}
