using System;

namespace Calvelix.Features.DynamicOnboarding.Options;

/// <summary>
/// Dynamic onboarding options for search onboarding.
/// </summary>
/// <param name="TooltipShowInterval">Inverval showing a tooltip and skipping a search escalation.</param>
public record SearchOnboardingOptions
{
    /// <summary>
    /// Configuration section for options - <see cref="SearchOnboardingOptions"/>.
    /// </summary>
    public const string ConfigurationSection = $"SearchDynamicOnboardingOptions";

    /// <summary>
    /// Inverval showing a tooltip and skipping a search escalation.
    /// </summary>
    public required TimeSpan TooltipShowInterval { get; init; }
}
