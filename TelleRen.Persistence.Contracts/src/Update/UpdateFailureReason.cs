/*
 * Update failure causes, implicitly numbered None=0 through Unknown=9, with Unknown last rather
 * than first.
 */
namespace TelleRen.Persistence.Contracts.Update;

public enum UpdateFailureReason
{
    None,
    DownloadError,
    UpdateAlreadyRunning,
    EndpointProtectionServiceBusy,
    InternalError,
    NoSpaceOnDevice,
    EngineVdfDownloadError,
    EngineVdfInternalError,
    UpdateBackupError,
    Unknown
}
