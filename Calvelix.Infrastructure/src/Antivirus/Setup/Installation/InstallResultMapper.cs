/*
 * Maps installer exit codes: 0 means Success, 1223 means FailureCancelledByUser (later
 * AdminRightsRejected), and anything else is FailureUnknown.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup.Installation;

public static class InstallResultMapper
{
    public static ServiceInstallationResult Map(int exitCode)
    {
        return exitCode switch
        {
            0 => ServiceInstallationResult.Success,
            1223 => ServiceInstallationResult.FailureCancelledByUser,
            _ => ServiceInstallationResult.FailureUnknown,
        };
    }
}
