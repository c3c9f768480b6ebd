/*
 * Checks for the antivirus by looking for a running process named "agent" instead of an installed
 * service. StartServiceIfRequired does nothing, and WaitUntilRunning polls for the process every
 * 100 ms until its timeout.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public class DebugAntivirusSetupService : IAntivirusSetupService
    {
        /// <summary>
        /// Poll interval for WaitUntilRunning; it is also the amount added to the elapsed count on
        /// each pass.
        /// </summary>
        private static readonly TimeSpan TimeSpan = TimeSpan.FromMilliseconds(100);

        public bool IsSetupRequired() => RunningProcess() == null;

        public bool IsServiceInstallationRequired() => RunningProcess() == null;


        public void StartServiceIfRequired()
        {
        }

        public async Task<bool> WaitUntilRunning(TimeSpan timeout)
        {
            var elapsed = TimeSpan.Zero;

            // Elapsed time is counted by adding the interval, not read from a clock. With a 250 ms
            // timeout the process is checked at counts 0, 100 and 200, and false returns after
            // three delays; a zero timeout returns false without any check.
            while (elapsed < timeout)
            {
                var process = RunningProcess();

                if (process != null)
                {
                    return true;
                }

                await Task.Delay(TimeSpan);
                elapsed = elapsed.Add(TimeSpan);
            }

            return false;
        }

        private static Process RunningProcess()
        {
            // Only the process name is compared, so any process named "agent" counts as running.
            return Process.GetProcessesByName("agent").FirstOrDefault();
        }
    }
}
