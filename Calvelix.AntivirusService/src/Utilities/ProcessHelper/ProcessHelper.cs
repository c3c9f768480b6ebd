/*
 * Runs an external command with no window and with redirected streams. Each non-blank stdout line
 * goes to the output callback and each non-blank stderr line to the error callback. The method
 * returns the exit code. A Win32Exception or TimeoutException is logged, and its HResult is
 * returned instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Calvelix.Utilities.ProcessHelper
{
    public class ProcessHelper : IProcessHelper
    {
        public async Task<int> RunProcess(string command, string arguments, Action<string> outputLogger,
                                          Action<Exception, string> errorLogger)
        {
            try
            {
                var process = Process.Start(new ProcessStartInfo(command, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });

                if (process == null)
                {
                    return -1;
                }

                process.OutputDataReceived += (sender, args) =>
                    {
                        if (!string.IsNullOrWhiteSpace(args.Data))
                        {
                            outputLogger($"Output: {args.Data}");
                        }
                    };

                process.ErrorDataReceived += (sender, args) =>
                    {
                        if (!string.IsNullOrWhiteSpace(args.Data))
                        {
                            // Stderr lines carry no exception, so the callback's exception
                            // argument is null.
                            errorLogger(null, $"Error: {args.Data}");
                        }
                    };

                // The handlers are attached before the reads begin, and the reads begin before the
                // wait, so every line reaches a handler and the child is not stalled writing to an
                // unread pipe.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                await process.WaitForExitAsync();

                if (process.ExitCode != 0)
                {
                    // A non-zero exit is logged through the output callback, not as an error, and
                    // is still returned.
                    outputLogger($"Command {command} finished with non-zero exit code: {process.ExitCode}.");
                }

                return process.ExitCode;
            }
            catch (Exception exception) when (exception is Win32Exception || exception is TimeoutException)
            {
                // Process.Start raises Win32Exception when the command cannot be found or started.
                // Its HResult then stands in for an exit code.
                errorLogger(exception, $@"Exception when trying to execute command {command} {arguments}. HResult: {exception.HResult}");
                return exception.HResult;
            }
        }
    }
}
