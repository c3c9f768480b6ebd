/*
 * Base for installers that run an external process. RunProcessAndEnsureSuccessful starts the
 * process, waits on a pool thread for it to exit, and throws when the exit code is not zero.
 * EnsureInstallerIsSigned passes a path to the certificate validator, and BuildArguments forms a
 * command line.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Utilities.Security;

namespace Calvelix.Utilities.Installation
{
    public abstract class ProcessInstallerBase
    {
        private readonly ICertificateValidator _certificateValidator;

        protected ProcessInstallerBase(ICertificateValidator certificateValidator)
        {
            _certificateValidator = certificateValidator;
        }

        protected async Task RunProcessAndEnsureSuccessful(ProcessStartInfo startInfo)
        {
            var processExitCode = await RunProcess(startInfo);
            EnsureProcessWasSuccessful(processExitCode);
        }

        protected void EnsureInstallerIsSigned(string installerPath)
        {
            _certificateValidator.EnsureValid(installerPath);
        }

        protected static string BuildArguments(params string[] arguments)
        {
            // Wraps each argument in double quotes and joins them with spaces, so (a b, c) gives
            // "a b" "c".
            var quotedArguments = arguments.Select(a => $"\"{a}\"");
            return string.Join(" ", quotedArguments);
        }

        /// <returns>The process exit code.</returns>
        private static async Task<int> RunProcess(ProcessStartInfo startInfo)
        {
            using var process = new Process();
            process.StartInfo = startInfo;

            process.Start();
            await WaitForExitAsync(process);

            // ExitCode is read before the using declaration disposes the process.
            return process.ExitCode;
        }

        private static Task WaitForExitAsync(Process process)
        {
            // WaitForExit blocks, so it runs on a pool thread and leaves the awaiting caller free.
            return Task.Run(() => process.WaitForExit());
        }

        private static void EnsureProcessWasSuccessful(int processExitCode)
        {
            if (processExitCode != 0)
            {
                // A nonzero exit code becomes the exception's NativeErrorCode; for example, 5
                // gives a Win32Exception carrying 5.
                throw new Win32Exception(processExitCode);
            }
        }
    }
}
