using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusLibrary.WindowsSecurity.Ams
{
    /// <summary>
    /// Windows security controls service to notify windows that antivirus is installed and running.
    /// </summary>
    public interface IAmsProtectedService
    {
        /// <summary>
        /// Reports whether the protected service is installed and running.
        /// </summary>
        bool IsInstalled();
        bool IsRunning();
        Task Start();
        /// <summary>
        /// Waits for the service to reach a settled state, up to the timeout.
        /// </summary>
        Task WaitUntilStartOrStop(TimeSpan timeout);
    }
}
