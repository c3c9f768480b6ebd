using System;
using System.Diagnostics;

namespace Calvelix.Vpn
{
    /// <summary>
    /// Answers whether a process is still alive.
    /// </summary>
    internal class WinProcessManager
    {
        public bool IsRunning(int processId)
        {
            try
            {
                using var process = Process.GetProcessById(processId);
                return !process.HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
