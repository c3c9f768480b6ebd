/*
 * Identifies a VPN setting; None is first, so it is the enum's default value.
 */
namespace Calvelix.Home;

public enum VpnSetting
{
    None,
    AutoConnect,
    CleanWeb,
    KillSwitch,
    IpRotator,
    NoBorders,
    InvisibleOnLan
}
