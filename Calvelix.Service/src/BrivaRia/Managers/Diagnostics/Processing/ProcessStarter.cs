/*
 * Runs an external process with no window and redirected output, collects standard output and
 * error asynchronously, and returns the exit code with both texts. Cmd builds the start info from
 * a command and optional arguments. CoreStart is virtual so a subclass can replace how the process
 * is run, and exceeding TimeOut raises TimeoutException.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace BrivaRia.Managers.Diagnostics.Processing
{
    public class ProcessStarter
    {
        public TimeSpan TimeOut { get; set; } = TimeSpan.FromSeconds(20);

        public ExecutionInfo Start(ProcessStartInfo startInfo)
        {
            return CoreStart(startInfo);
        }

        protected virtual ExecutionInfo CoreStart(ProcessStartInfo startInfo)
        {
            // Redirection requires UseShellExecute to be false; the caller's ProcessStartInfo is
            // changed in place.
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            var outputBuilder = new StringBuilder();
            var errorBuilder = new StringBuilder();

            var outputWaitHandle = new AutoResetEvent(false);
            var errorWaitHandle = new AutoResetEvent(false);

            using (var process = new Process())
            {
                process.OutputDataReceived += (sender, e) =>
                {
                    // A null Data marks the end of the stream, signalling that every line has been
                    // captured.
                    if (e.Data == null)
                    {
                        outputWaitHandle.Set();
                    }
                    else
                    {
                        outputBuilder.AppendLine(e.Data);
                    }
                };
                process.ErrorDataReceived += (sender, e) =>
                {
                    if (e.Data == null)
                    {
                        errorWaitHandle.Set();
                    }
                    else
                    {
                        errorBuilder.AppendLine(e.Data);
                    }
                };

                process.StartInfo = startInfo;
                process.Start();

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // Exit alone doesn't guarantee the last lines have been delivered, so both
                // end-of-stream signals are awaited too; each wait gets the full TimeOut, so the
                // total can reach three times it, for example 60 s with the default.
                if(process.WaitForExit((int)TimeOut.TotalMilliseconds) &&
                    outputWaitHandle.WaitOne(TimeOut) &&
                    errorWaitHandle.WaitOne(TimeOut))
                {
                    return new ExecutionInfo(process.ExitCode, outputBuilder.ToString(), errorBuilder.ToString());
                }
                else
                {
                    throw new TimeoutException("Process timeout");
                }

            }

        }

    }

    public static class ProcessStarterExtensions
    {
        public static ExecutionInfo Cmd(this ProcessStarter processStarter, string command, string args = "")
        {
            var startInfo = new ProcessStartInfo(command);
            // A null or empty args leaves Arguments at its default.
            if (!string.IsNullOrEmpty(args))
                startInfo.Arguments = args;
            return processStarter.Start(startInfo);
        }

    }

}
