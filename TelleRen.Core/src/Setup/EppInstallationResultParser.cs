using TelleRen.Core.Contracts.Setup;

namespace TelleRen.Core.Setup;

public class EppInstallationResultParser : IInstallationResultParser
{
    public string Parse(InstallationResult result)
    {
        // Any value without text of its own, including ErrorUnknown and installer exit codes cast
        // to this enum, falls to the default and shows its numeric value.
        return result switch
        {
            InstallationResult.Success => "Installation succeeded",
            InstallationResult.SuccessRebootNeeded => "Installation succeeded, a restart is needed",
            InstallationResult.ErrorRebootNeeded => "Installation failed, a restart is needed first",
            InstallationResult.ErrorEppAlreadyInstalled => "Installation failed, endpoint protection is already installed",
            InstallationResult.ErrorSystemDoesNotSupportAcs => "Installation failed, the system does not support ACS",
            InstallationResult.ErrorOutOfDiskSpace => "Installation failed, there is not enough disk space",
            InstallationResult.ErrorCertificateValidationFailed => "Installation failed, the installer's certificate is not valid",
            _ => $"Installation failed with code {(int)result}"
        };
    }
}
