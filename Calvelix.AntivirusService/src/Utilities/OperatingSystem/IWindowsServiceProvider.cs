/*
 * Hands out IWindowsService handles by service name, with a separate lookup for device services.
 */
namespace Calvelix.Utilities.OperatingSystem
{
    public interface IWindowsServiceProvider
    {
        IWindowsService GetDeviceService(string serviceName);
        IWindowsService GetService(string serviceName);
    }
}
