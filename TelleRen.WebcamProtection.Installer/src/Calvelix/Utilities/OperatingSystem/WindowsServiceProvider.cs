/*
 * Looks up a Windows service by exact, case-sensitive name and wraps the first match in a
 * WindowsServiceControllerWrapper. GetDeviceService searches the driver services and GetService
 * searches the ordinary services. A name with no match gives null rather than an exception.
 */
using System.Linq;
using System.ServiceProcess;

namespace Calvelix.Utilities.OperatingSystem
{
    public class WindowsServiceProvider : IWindowsServiceProvider
    {
        public IWindowsService GetDeviceService(string serviceName)
        {
            return ToWindowsService(GetController(ServiceController.GetDevices(), serviceName));
        }

        public IWindowsService GetService(string serviceName)
        {
            return ToWindowsService(GetController(ServiceController.GetServices(), serviceName));
        }

        private static ServiceController GetController(ServiceController[] services, string serviceName)
        {
            return services.FirstOrDefault(service => string.Equals(service.ServiceName, serviceName));
        }

        private static IWindowsService ToWindowsService(ServiceController service)
        {
            return service == null ? null : new WindowsServiceControllerWrapper(service);
        }
    }
}
