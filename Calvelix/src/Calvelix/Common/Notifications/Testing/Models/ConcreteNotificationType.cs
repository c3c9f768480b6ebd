/*
 * Names specific notification cases under a Testing namespace: four VPN connection states and
 * seven antivirus pause, scan, repair and service conditions.
 */
namespace Calvelix.Common.Notifications.Testing.Models;

public enum ConcreteNotificationType
{
    VpnConnecting,
    VpnConnected,
    VpnAutoConnected,
    VpnDisconnected,
    AvRealtimePauseEndingSoon,
    AvWebProtectionPauseEndingSoon,
    AvFullScanStartingSoon,
    AvMissedFullScanStartingSoon,
    AvScanWillStartWhenCurrentFinishes,
    AvRepairRequired,
    AvServiceCouldNotStart
}
