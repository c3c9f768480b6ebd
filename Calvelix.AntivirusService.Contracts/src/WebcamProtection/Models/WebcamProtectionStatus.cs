/*
 * InstallNeeded is 0, so an unset status reads as install needed.
 */
namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

public enum WebcamProtectionStatus {
    InstallNeeded,
    PcRestartNeeded,
    FailedToInstall,
    ReadyToBeUsed
}
