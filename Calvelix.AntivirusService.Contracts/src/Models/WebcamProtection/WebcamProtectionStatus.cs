/*
 * Webcam protection setup states, with InstallNeeded first as the zero default.
 */
namespace Calvelix.AntivirusService.Contracts.Models.WebcamProtection
{
    public enum WebcamProtectionStatus
    {
        InstallNeeded = 0,
        PcRestartNeeded,
        FailedToInstall,
        ReadyToBeUsed
    }
}
