/*
 * Argument strings for creating and deleting the same named device; the uninstall handler uses the
 * delete one.
 */
namespace Calvelix.Vpn.Setup;

public static class Constants
{
    public const string InstallOpenVpnCommand =
        "create --hwid ovpn-dco --name \"OpenVPN Data Channel Offload for Calvelix\"";

    public const string UninstallOpenVpnCommand = "delete \"OpenVPN Data Channel Offload for Calvelix\"";
}
