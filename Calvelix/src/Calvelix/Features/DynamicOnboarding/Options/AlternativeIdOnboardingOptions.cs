using System;

namespace Calvelix.Features.DynamicOnboarding.Options;

/// <summary>
/// Dynamic onboarding options for alternative ID onboarding.
/// </summary>
/// <param name="EmailStatusCheckInterval">Inverval of checking if email is received.</param>
/// <param name="EmailStatusCheckTimeout">Timeout of checking if email is received.</param>
/// <param name="ResendVerificationCodeInterval">Duration of code to be valid.</param>
/// <param name="VerificationCodeMaxLength">Maximum length of verification code.</param>
/// <param name="TextFadeInDuration">Text animation duration.</param>
/// <param name="TextFadeInDelay">Text animation delay between letters.</param>
/// <param name="AnimationStartDelay">Delay before animation starts.</param>
public record AlternativeIdOnboardingOptions
{
    /// <summary>
    /// Configuration section for options - <see cref="AlternativeIdOnboardingOptions"/>.
    /// </summary>
    public const string ConfigurationSection = $"AlternativeIdDynamicOnboardingOptions";

    /// <summary>
    /// Inverval of checking if email is received.
    /// </summary>
    public required TimeSpan EmailStatusCheckInterval { get; init; }

    /// <summary>
    /// Timeout of checking if email is received.
    /// </summary>
    public required TimeSpan EmailStatusCheckTimeout { get; init; }

    /// <summary>
    /// Duration of code to be valid.
    /// </summary>
    public required TimeSpan ResendVerificationCodeInterval { get; init; }

    /// <summary>
    /// Maximum length of verification code.
    /// </summary>
    public required int VerificationCodeMaxLength { get; init; }

    /// <summary>
    /// Text animation duration.
    /// </summary>
    public required TimeSpan TextFadeInDuration { get; init; }

    /// <summary>
    /// Text animation delay between letters.
    /// </summary>
    public required TimeSpan TextFadeInDelay { get; init; }

    /// <summary>
    /// Delay before animation starts.
    /// </summary>
    public required TimeSpan AnimationStartDelay { get; init; }
}
