using System.Collections.Generic;

namespace TelleRen.WinShell.Services
{
    /// <summary>
    /// Interface for client which communicates with antivirus service, provides scan operation.
    /// </summary>
    public interface IAntivirusClient
    {
        /// <summary>
        /// Checks if antivirus service is accessible.
        /// </summary>
        /// <returns>True if accessible, otherwise false.</returns>
        bool IsAntivirusAvailable();

        /// <summary>
        /// Checks if scan is allowed.
        /// </summary>
        /// <returns>True if scan is allowed, otherwise false.</returns>
        bool CanScan();

        /// <summary>
        /// Throws request to TelleRen.Service to start scan antivirus operation.
        /// </summary>
        /// <param name="paths">Paths to scan.</param>
        void StartScan(IEnumerable<string> paths);
    }
}
