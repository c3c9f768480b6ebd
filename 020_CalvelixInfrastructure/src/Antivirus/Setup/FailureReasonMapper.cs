using Calvelix.AntivirusService.Contracts.Setup;
using Calvelix.Domain.Antivirus;
using Calvelix.Infrastructure.Antivirus.Setup.Installation;

namespace Calvelix.Infrastructure.Antivirus.Setup;

/// <summary>
/// Converts engine and installer result codes into the domain FailureReason. Unlisted values fall
/// back to UnknownReason.
/// </summary>
public static class FailureReasonMapper
{
    public static FailureReason MapToFailureReason(this EngineInstallationResult engineInstallationResult)
    {
        // A restart-needed success and an engine-side user cancel both count as no failure. In the
        // installer mapping below, a cancel maps to CancelledByUser instead.
        return engineInstallationResult switch
        {
            EngineInstallationResult.Success => FailureReason.None,
            EngineInstallationResult.SuccessRestartNeeded => FailureReason.None,
            EngineInstallationResult.CancelledByUser => FailureReason.None,
            EngineInstallationResult.FailureUnknown => FailureReason.UnknownReason,
            EngineInstallationResult.FailureDatalss => FailureReason.UnknownReason,
            EngineInstallationResult.FailureInCertificateValidation => FailureReason.SignatureMissmatch,
            EngineInstallationResult.FailureInFileReading => FailureReason.DetailsMissmatch,
            _ => FailureReason.UnknownReason,
        };
    }

    public static FailureReason MapToFailureReason(this ServiceInstallationResult serviceInstallationResult)
    {
        return serviceInstallationResult switch
        {
            ServiceInstallationResult.Success => FailureReason.None,
            ServiceInstallationResult.FailureCancelledByUser => FailureReason.CancelledByUser,
            ServiceInstallationResult.FailureInvalidInstaller => FailureReason.UnknownReason,
            ServiceInstallationResult.FailureUnknown => FailureReason.UnknownReason,
            _ => FailureReason.UnknownReason,
        };
    }
}
