using System;

namespace TelleRen.Common.Options;

/// <summary>
/// Read from the "AntivirusArmOptions" section: how long after login the antivirus onboarding
/// notification for Arm devices waits.
/// </summary>
public record AntivirusArmOptions
{
    public TimeSpan AntivirusArmOnboardingNotificationDelay { get; init; }
}
