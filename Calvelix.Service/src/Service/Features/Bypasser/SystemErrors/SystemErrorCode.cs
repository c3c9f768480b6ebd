namespace Calvelix.Service.Features.Bypasser.SystemErrors;

/// <summary>
/// Windows system error codes that the driver setup's exit code is compared with.
/// </summary>
public enum SystemErrorCode
{
    /// <summary>
    /// ERROR_SERVICE_ALREADY_RUNNING: an instance of the service is already running.
    /// </summary>
    ServiceAlreadyRunning = 1056
}
