using System;

namespace Calvelix.Features.DynamicOnboarding.Options;

/// <summary>
/// Dynamic onboarding options for emails alert onboarding.
/// </summary>
/// <param name="EmailStatusCheckInterval">Inverval of checking if email is received.</param>
/// <param name="EmailStatusCheckTimeout">Timeout of checking if email is received.</param>
/// <param name="ResendVerificationCodeSchedulerRepeatInterval">Interval of checking if code is expired.</param>
/// <param name="ResendVerificationCodeInterval">Duration of code to be valid.</param>
/// <param name="VerificationCodeMaxLength">Maximum length of verification code.</param>
public record AlertOnboardingOptions
{
    /// <summary>
    /// Configuration section for options - <see cref="AlertOnboardingOptions"/>.
    /// </summary>
    public const string ConfigurationSection = $"AlertDynamicOnboardingOptions";

    /// <summary>
    /// Inverval of checking if email is received.
    /// </summary>
    public required TimeSpan EmailStatusCheckInterval { get; init; }

    /// <summary>
    /// Timeout of checking if email is received.
    /// </summary>
    public required TimeSpan EmailStatusCheckTimeout { get; init; }

    /// <summary>
    /// Interval of checking if code is expired.
    /// </summary>
    public required TimeSpan ResendVerificationCodeSchedulerRepeatInterval { get; init; }

    /// <summary>
    /// Duration of code to be valid.
    /// </summary>
    public required TimeSpan ResendVerificationCodeInterval { get; init; }

    /// <summary>
    /// Maximum length of verification code.
    /// </summary>
    public required int VerificationCodeMaxLength { get; init; }
}
