using Calvelix.AntivirusService.Contracts.Setup;
using Calvelix.Domain.Antivirus;
using Calvelix.Infrastructure.Antivirus.Setup.Installation;

namespace Calvelix.Infrastructure.Antivirus.Setup;

/// <summary>
/// Converts engine and installer result codes into the domain FailureReason. Unlisted values fall
/// back to Unknown.
/// </summary>
public static class FailureReasonMapper
{
    public static FailureReason MapToFailureReason(this EngineInstallationResult engineInstallationResult)
    {
        // A success that still needs a restart counts as no failure.
        return engineInstallationResult switch
        {
            EngineInstallationResult.Success => FailureReason.None,
            EngineInstallationResult.SuccessRebootNeeded => FailureReason.None,
            EngineInstallationResult.ErrorSystemDoesNotSupportAcs => FailureReason.AcsNotSupported,
            EngineInstallationResult.ErrorOutOfDiskSpace => FailureReason.OutOfDiskSpace,
            _ => FailureReason.Unknown,
        };
    }

    public static FailureReason MapToFailureReason(this ServiceInstallationResult serviceInstallationResult)
    {
        return serviceInstallationResult switch
        {
            ServiceInstallationResult.Success => FailureReason.None,
            ServiceInstallationResult.FailureCancelledByUser => FailureReason.AdminRightsRejected,
            ServiceInstallationResult.FailureInvalidInstaller => FailureReason.Unknown,
            ServiceInstallationResult.FailureUnknown => FailureReason.Unknown,
            _ => FailureReason.Unknown,
        };
    }
}
