/*
 * Update failure reasons; None is 0, so an unset value reads None, and Unknown comes last.
 */
namespace Calvelix.AntivirusService.Contracts.Update.Models;

public enum UpdateFailureReason {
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
