/*
 * Categories of custom notification; the settings provider reports an enabled flag for each
 * category.
 */
namespace Calvelix.Common.Notifications.CustomNotifications.Models;

public enum NotificationCategoryType
{
    Critical,
    Onboarding,
    VpnUnsecureNetworkDetected,
    VpnTrustedNetworkJoined,
    VpnAutoConnected,
    AvFullScanStartingSoon,
    AvPauseEndingSoon
}
