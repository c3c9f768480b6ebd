/*
 * Finds a service by exact, case-sensitive name, either among device driver services or among
 * other services, and wraps it in WindowsServiceControllerWrapper. A null result means no match.
 * IsServiceRunning searches only the non-device list and reports false when nothing matches.
 */
using System.Runtime.Versioning;
using System.ServiceProcess;

namespace Calvelix.Utilities.OperatingSystem;

[SupportedOSPlatform("windows")]
public class WindowsServiceProvider : IWindowsServiceProvider
{
    public IWindowsService? GetDeviceService(string serviceName)
    {
        var services = ServiceController.GetDevices();
        var service = FindServiceWithName(services, serviceName);
        return ToWindowsService(service);
    }

    public IWindowsService? GetService(string serviceName)
    {
        var services = ServiceController.GetServices();
        var service = FindServiceWithName(services, serviceName);
        return ToWindowsService(service);
    }

    public bool IsServiceRunning(string serviceName)
    {
        var windowsService = GetService(serviceName);
        // The property pattern fails on null, so a missing service counts as not running.
        return windowsService is { IsRunning: true };
    }

    private static ServiceController? FindServiceWithName(ServiceController[] services, string serviceName)
        => services.FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.Ordinal));

    private static IWindowsService? ToWindowsService(ServiceController? serviceController)
    {
        return serviceController is null ? null : new WindowsServiceControllerWrapper(serviceController);
    }
}
