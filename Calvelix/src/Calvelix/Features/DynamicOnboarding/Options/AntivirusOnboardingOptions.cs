using System;

namespace Calvelix.Features.DynamicOnboarding.Options;

/// <summary>
/// Dynamic onboarding options for antivirus onboarding.
/// </summary>
/// <param name="OtherProductCheckInterval">The interval of checking is other product is installed.</param>
/// <param name="OtherProductCheckTimeout">The timeout of checking is other product is installed.</param>
public record AntivirusOnboardingOptions
{
    /// <summary>
    /// Configuration section for options - <see cref="AntivirusOnboardingOptions"/>.
    /// </summary>
    public const string ConfigurationSection = $"AntivirusDynamicOnboardingOptions";

    /// <summary>
    /// The interval of checking is other product is installed.
    /// </summary>
    public required TimeSpan OtherProductCheckInterval { get; init; }

    /// <summary>
    /// The timeout of checking is other product is installed.
    /// </summary>
    public required TimeSpan OtherProductCheckTimeout { get; init; }
}
