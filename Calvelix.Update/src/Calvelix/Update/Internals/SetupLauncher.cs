/*
 * Starts a setup executable elevated through the shell, then runs an optional shutdown callback,
 * so the host can exit after handing over to the installer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Calvelix.Update.Internals
{
    internal class SetupLauncher : ISetupLauncher
    {
        public async Task<bool> Start(string setupFile, string arguments, Func<Task> shutdownCallback = null)
        {
            // A missing file returns false without starting anything or calling the shutdown
            // callback.
            if (!File.Exists(setupFile))
            {
                return false;
            }

            // The process is started before the callback, so the host shuts down only after the
            // installer has been launched. The callback still runs even if Start returned false.
            var result = StartSetupProcess(setupFile, arguments); 

            if (shutdownCallback != null)
            {
                await shutdownCallback();
            }

            return result;
        }

        /// <summary>
        /// Virtual so the actual process start can be replaced without changing the checks in
        /// Start.
        /// </summary>
        public virtual bool StartSetupProcess(string setupFile, string arguments)
        {
            var startInfo = new ProcessStartInfo(setupFile)
            {
                Arguments = arguments,
                UseShellExecute = true,
                CreateNoWindow = true,
                Verb = "runas"
            };

            var process = new Process
            {
                StartInfo = startInfo
            };

            return process.Start();


        }
    }
}
