/*
 * Looks up, for each onboarding tip position, the parent area that holds it: the trusted app list
 * sits under antivirus settings, while quick connect, connection metrics and recent locations all
 * sit under the VPN dashboard.
 */
using System.Collections.Generic;
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.OverlayOnboarding.Mapping
{
    public static class OverlayOnboardingPositionMap
    {
        public static readonly Dictionary<OverlayOnboardingPosition, OverlayOnboardingParent> Variations = new()
        {
            { OverlayOnboardingPosition.None, OverlayOnboardingParent.None },
            { OverlayOnboardingPosition.TrustedAppList, OverlayOnboardingParent.AntivirusSettings },
            { OverlayOnboardingPosition.QuickConnect, OverlayOnboardingParent.VpnDashboard },
            { OverlayOnboardingPosition.ConnectionMetrics, OverlayOnboardingParent.VpnDashboard },
            { OverlayOnboardingPosition.RecentLocations, OverlayOnboardingParent.VpnDashboard }
        };
    }
}
