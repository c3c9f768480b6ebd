/*
 * Holds a driver's name, path and state, turning the state text into a ServiceControllerStatus
 * once at construction, so IsRunning is true only when that text parsed to Running.
 */
using System.Runtime.Versioning;
using System.ServiceProcess;

namespace Calvelix.Utilities.OperatingSystem;

[SupportedOSPlatform("windows")]
public class DriverDetails(string name, string path, string state)
{
    public string Name { get; } = name;
    public string Path { get; } = path;
    public ServiceControllerStatus? State { get; } = ParseDriverState(state);

    public bool IsRunning()
    {
        return State == ServiceControllerStatus.Running;
    }

    /// <summary>
    /// Null or unrecognized text yields null instead of throwing, and IsRunning then returns false.
    /// </summary>
    private static ServiceControllerStatus? ParseDriverState(string state)
    {
        if (Enum.TryParse<ServiceControllerStatus>(state, out var status))
        {
            return status;
        }
        return null;
    }
}
