/*
 * Defines the possible installation outcomes and a contract that installs the antivirus, returning
 * one of them, or uninstalls it.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Setup.Installation;

public enum ServiceInstallationResult
{
    Success,
    FailureUnknown,
    FailureInvalidInstaller,
    FailureCancelledByUser
}

public interface IAntivirusInstaller
{
    Task<ServiceInstallationResult> InstallAntivirus();
    Task UninstallAntivirus();
}
