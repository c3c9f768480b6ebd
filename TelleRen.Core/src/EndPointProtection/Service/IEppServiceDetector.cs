using Calvelix.Utilities.OperatingSystem;

namespace TelleRen.Core.EndPointProtection.Service;

/// <summary>
/// Covers both the installed state and the running state, since a service may exist yet be stopped.
/// </summary>
public interface IEppServiceDetector
{
    /// <summary>
    /// Check if Endpoint Protection service exists
    /// </summary>
    bool ServiceExists();

    /// <summary>
    /// Check if Endpoint Protection service is running
    /// </summary>
    bool IsServiceRunning();

    /// <summary>
    /// Get Endpoint Protection service
    /// </summary>
    IWindowsService GetMainService();
}
