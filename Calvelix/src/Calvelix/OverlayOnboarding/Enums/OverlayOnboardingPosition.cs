/*
 * Lists the targets an overlay onboarding tip can point at, with None for no target.
 */
namespace Calvelix.OverlayOnboarding.Enums;

public enum OverlayOnboardingPosition
{
    None,
    TrustedAppList,
    QuickConnect,
    ConnectionMetrics,
    RecentLocations
}
