/*
 * Controls one Windows service. Callers can query its running flag and status, start it normally
 * or as admin, and wait with a timeout until it is running or stopped.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace Calvelix.Utilities.OperatingSystem
{
    public interface IWindowsService
    {
        bool IsRunning { get; }
        ServiceControllerStatus Status { get; }
        void Start();
        Task StartAsAdmin();
        Task WaitUntilRunningOrStopped(TimeSpan timeout);
    }
}
