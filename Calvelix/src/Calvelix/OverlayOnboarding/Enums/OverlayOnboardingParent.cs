/*
 * Lists the screens that can host an overlay onboarding tip, with None for no parent.
 */
namespace Calvelix.OverlayOnboarding.Enums;

public enum OverlayOnboardingParent
{
    None,
    AntivirusSettings,
    VpnDashboard
}
