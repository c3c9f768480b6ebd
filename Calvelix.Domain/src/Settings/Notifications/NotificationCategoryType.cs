/*
 * Notification categories with implicit values, from 0 for Critical up to 6 for AvPauseEndingSoon.
 */
namespace Calvelix.Domain.Settings.Notifications;

public enum NotificationCategoryType
{
    /// <summary>
    /// Reordering the members changes their numeric values.
    /// </summary>
    Critical,
    Onboarding,
    VpnUnsecureNetworkDetected,
    VpnTrustedNetworkJoined,
    VpnAutoConnected,
    AvFullScanStartingSoon,
    AvPauseEndingSoon
}
