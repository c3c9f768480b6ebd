using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Calvelix.Utilities.SystemProcesses
{
    public class ProcessHelper : IProcessHelper
    {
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
                        errorLogger(null, $@"Process error stream data received:{args.Data}");
                    }
                };

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                await process.WaitForExitAsync();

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
