/*
 * Declares lookup of Windows services by name, with separate getters for device services and
 * regular services. It also declares a service wrapper that exposes the running state,
 * ServiceControllerStatus, Start, and a timed async wait until the service is running or stopped.
 */
using System.ServiceProcess;

namespace Calvelix.Utilities.OperatingSystem
{
    public interface IWindowsServiceProvider
    {
        IWindowsService GetDeviceService(string serviceName);

        IWindowsService GetService(string serviceName);
    }

    public interface IWindowsService
    {
        bool IsRunning { get; }
        ServiceControllerStatus Status { get; }

        void Start();

        Task WaitUntilRunningOrStopped(TimeSpan timeout);
    }
}
