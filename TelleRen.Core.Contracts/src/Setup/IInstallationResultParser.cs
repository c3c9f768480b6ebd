/*
 * Converts an installation result into a string.
 */
namespace TelleRen.Core.Contracts.Setup;

public interface IInstallationResultParser
{
    string Parse(InstallationResult result);
}

/// <summary>
/// Each member has a fixed integer code, so casting an integer to this type gives the matching
/// member; casting an unlisted integer gives a value with no name.
/// </summary>
public enum InstallationResult
{
    Success = 0,
    SuccessRebootNeeded = 3010,
    ErrorUnknown = -999,
    ErrorRebootNeeded = 3017,
    ErrorEppAlreadyInstalled = 1638,
    ErrorSystemDoesNotSupportAcs = 577,
    ErrorOutOfDiskSpace = 30100112,
    ErrorCertificateValidationFailed = -1000
}
