/*
 * Two success values come first as 0 and 1, then five error values numbered 2 to 6.
 */
namespace Calvelix.AntivirusService.Contracts.Setup;

public enum EngineInstallationResult {
    Success,
    SuccessRebootNeeded,
    ErrorUnknown,
    ErrorRebootNeeded,
    ErrorEppAlreadyInstalled,
    ErrorSystemDoesNotSupportAcs,
    ErrorOutOfDiskSpace
}
