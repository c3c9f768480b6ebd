/*
 * Antivirus setup steps, declared in the order prepare, download, install, start protection, start
 * scan, reboot.
 */
namespace Calvelix.Domain.Antivirus.Setup;

public enum AntivirusSetupStep
{
    PrepareAntivirusInstall,
    AntivirusDownload,
    AntivirusInstall,
    ProtectionStart,
    ScanStart,
    Reboot
}
