/*
 * Declares obtaining service wrappers by name and checking whether one is running.
 */
namespace Calvelix.Utilities.OperatingSystem;

public interface IWindowsServiceProvider
{
    IWindowsService GetDeviceService(string serviceName);

    IWindowsService GetService(string serviceName);

    bool IsServiceRunning(string serviceName);
}
