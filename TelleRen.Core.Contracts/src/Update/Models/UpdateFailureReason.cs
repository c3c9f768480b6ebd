/*
 * Reasons an update can fail, with fixed integer values. None is 0 and therefore the default
 * value. Unknown has the highest value, 9.
 */
namespace TelleRen.Core.Contracts.Update.Models;

public enum UpdateFailureReason
{
    None = 0,
    DownloadError = 1,
    UpdateAlreadyRunning = 2,
    EndpointProtectionServiceBusy = 3,
    InternalError = 4,
    NoSpaceOnDevice = 5,
    EngineVdfDownloadError = 6,
    EngineVdfInternalError = 7,
    UpdateBackupError = 8,
    Unknown = 9
}
