/*
 * Lists the overlay onboarding flows that can be triggered and completed.
 */
namespace Calvelix.OverlayOnboarding.Enums;

public enum OverlayOnboardingType
{
    WebcamProtection,
    VpnScreen
}
