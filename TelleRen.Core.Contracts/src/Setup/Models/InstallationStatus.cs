/*
 * The installation states reported by the installer.
 */
namespace TelleRen.Core.Contracts.Setup.Models;

public enum InstallationStatus
{
    NotInstalled,
    Installed,
    RepairRequired,
    PreInstalled,
    UpgradedWhilePreInstalled
}
