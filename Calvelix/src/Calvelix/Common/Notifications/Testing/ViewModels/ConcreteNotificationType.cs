/*
 * Lists the concrete notification kinds: VPN connection states plus antivirus pause, scan, repair
 * and service-start events.
 */
namespace Calvelix.Common.Notifications.Testing.ViewModels;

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
