/*
 * Starts, inspects and stops operating system processes; each run method starts its process with
 * redirected output and error streams, no shell and no window. StartAsClient runs a command inside
 * an identity's impersonation context and forwards every output or error line through the
 * DataReceived event. The two RunProcess overloads either collect both streams whole or hand each
 * line to caller-supplied loggers. Both turn a start failure into the exception's HResult as the
 * exit code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Utilities.SystemProcesses
{
    public class ProcessHelper : IProcessHelper
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised for each non-null line that either stream of a StartAsClient process writes;
        /// handlers can run on thread-pool threads, with lines from both streams interleaved.
        /// </summary>
        public event Action<string> DataReceived;

        /// <summary>
        /// Starts the command while impersonating the identity, in the working directory when one
        /// is given.
        /// </summary>
        public Task<int> StartAsClient(WindowsIdentity identity, string fileName, string arguments, string workingDirectory)
        {
            // The start and the wait both run inside the impersonation context of the identity's
            // access token; a null identity throws before anything starts.
            return WindowsIdentity.RunImpersonatedAsync(identity.AccessToken, async () =>
            {
                var processStartInfo = new ProcessStartInfo(fileName, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WorkingDirectory = workingDirectory ?? string.Empty
                };

                using var process = new Process { StartInfo = processStartInfo };
                // A null Data marks the end of a stream and is not forwarded.
                process.OutputDataReceived += (_, args) => { if (args.Data != null) DataReceived?.Invoke(args.Data); };
                process.ErrorDataReceived += (_, args) => { if (args.Data != null) DataReceived?.Invoke(args.Data); };
                // BeginOutputReadLine and BeginErrorReadLine must follow Start, because they read
                // from the pipes that Start creates.
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                await process.WaitForExitAsync();
                return process.ExitCode;
            });
        }

        public IProcess GetCurrentProcess()
        {
            return new ProcessWrapper(Process.GetCurrentProcess());
        }

        /// <summary>
        /// The full paths of the modules loaded into the process.
        /// </summary>
        public List<string> GetProcessDependencies(IProcess process)
        {
            // Cast expects every item in Modules to be a ProcessModule and throws otherwise.
            return process.Modules
                .Cast<ProcessModule>()
                .Select(module => module.FileName)
                .ToList();
        }

        public string GetCurrentProcessFileName()
        {
            // The Process object is disposed after reading, and a null MainModule gives a null
            // result.
            using var process = Process.GetCurrentProcess();
            return process.MainModule?.FileName;
        }

        public string GetCurrentProcessName()
        {
            using var process = Process.GetCurrentProcess();
            return process.ProcessName;
        }

        public IProcess[] GetProcessesByName(string processName)
        {
            return Process.GetProcessesByName(processName)
                .Select(process => (IProcess)new ProcessWrapper(process))
                .ToArray();
        }

        /// <summary>
        /// Kills every process of that name and waits until each has exited. A process that ends
        /// by itself meanwhile is skipped.
        /// </summary>
        public async Task KillProcessByName(string processName)
        {
            foreach (var process in GetProcessesByName(processName))
            {
                using (process)
                {
                    // An InvalidOperationException from Kill or the wait is logged as a warning
                    // and the loop moves on. Any other exception leaves the loop and reaches the
                    // caller. The wrapper of the current attempt is disposed either way.
                    try
                    {
                        process.Kill();
                        await process.WaitForExitAsync();
                    }
                    catch (InvalidOperationException exception)
                    {
                        Logger.Warn(exception, $"Process {processName} had already exited");
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command to its end and returns its exit code with all it wrote. When the
        /// command cannot be started, the exit code is the exception's HResult.
        /// </summary>
        public async Task<ProcessOutput> RunProcess(string command, string arguments,
            Action<Exception, string> errorLogger, ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal)
        {
            try
            {
                var processStartInfo = new ProcessStartInfo(command, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WindowStyle = processWindowStyle
                };

                // Process.Start returns null when no process was started, which is reported as
                // exit code -1 with empty output.
                using var process = Process.Start(processStartInfo);
                if (process == null) return new ProcessOutput(-1, string.Empty, string.Empty);

                // Both streams are read at the same time and before waiting for exit, so a child
                // that fills one pipe is not blocked while the other is drained; reading them one
                // after the other could hang.
                var outputTask = process.StandardOutput.ReadToEndAsync();
                var errorTask = process.StandardError.ReadToEndAsync();
                await process.WaitForExitAsync();

                return new ProcessOutput(process.ExitCode, await outputTask, await errorTask);
            }
            catch (Exception exception) when (exception is System.ComponentModel.Win32Exception || exception is TimeoutException)
            {
                // Only Win32Exception, such as a missing executable, and TimeoutException become
                // an HResult exit code; any other exception propagates.
                errorLogger(exception, $"Error running {command} {arguments}, HResult is: {exception.HResult}");
                return new ProcessOutput(exception.HResult, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Logs the command's output and errors and returns its standard output.
        /// </summary>
        public async Task<string> RunProcessWithLogging(string command, string arguments,
            ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal)
        {
            // Start failures are logged through the class logger by this lambda. The info line
            // below is written in every case, with the HResult as the exit code when the start
            // failed.
            var output = await RunProcess(command, arguments,
                (exception, message) => Logger.Error(exception, message), processWindowStyle);

            Logger.Info($"{command} {arguments} exited with {output.ExitCode}: {output.StandardOutput}");
            // Error output is logged only when it has non-whitespace content; the return value is
            // standard output alone, empty when the process never started.
            if (!string.IsNullOrWhiteSpace(output.StandardError))
            {
                Logger.Error($"{command} {arguments} error output: {output.StandardError}");
            }

            return output.StandardOutput;
        }

        /// <summary>
        /// Nothing is collected here: each non-blank line goes to a logger as it arrives, and only
        /// the exit code is returned.
        /// </summary>
        public async Task<int> RunProcess(string command, string arguments,
            Action<string> outputLogger, Action<Exception, string> errorLogger, ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(command, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WindowStyle = processWindowStyle
                };

                Process process = Process.Start(processStartInfo);
                if(process == null) return -1;

                // Handlers are attached before BeginOutputReadLine and BeginErrorReadLine, where
                // reading starts, so no line is missed; blank lines and the null end-of-stream
                // marker are dropped.
                process.OutputDataReceived += (_, args) =>
                {
                    if (!string.IsNullOrWhiteSpace(args.Data))
                    {
                        outputLogger( $@"Process output stream data received:{args.Data}");
                    }
                };

                process.ErrorDataReceived += (_, args) =>
                {
                    if (!string.IsNullOrWhiteSpace(args.Data))
                    {
                        // Error-stream lines reach errorLogger with a null exception, so that
                        // logger must accept null.
                        errorLogger(null, $@"Process error stream data received:{args.Data}");
                    }
                };

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                await process.WaitForExitAsync();

                // A non-zero exit is reported through outputLogger, not errorLogger.
                if (process.ExitCode != 0)
                {
                    outputLogger($"Error running {command}, exit code is: {process.ExitCode}");
                }

                return process.ExitCode;
            }
            catch (Exception exception) when (exception is System.ComponentModel.Win32Exception || exception is TimeoutException)
            {
                errorLogger(exception, $"Error running {command} {arguments}, HResult is: {exception.HResult}");
                return exception.HResult;
            }
        }
    }
}
