/*
 * Starts external processes in three ways: start and return at once, run until exit to get the
 * exit code, or run to read standard output. Each TryStart overload wraps one of these ways, logs
 * any exception, and returns false instead of throwing. Starts by file name go through
 * CreateProcessStartInfo, which uses shell execution with a hidden window, so those starts cannot
 * capture output.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Utilities.SystemProcesses;

public class ProcessStarter : IProcessStarter
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Returns true once the process is launched; it does not wait for the process to finish.
    /// </summary>
    public bool TryStart(string fileName)
    {
        try
        {
            Start(fileName);
            return true;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"Failed to start process '{fileName}'");
            return false;
        }
    }

    public bool TryStart(string fileName, out int exitCode)
    {
        var processStartInfo = CreateProcessStartInfo(fileName);
        return TryStart(processStartInfo, out exitCode);
    }

    public bool TryStart(ProcessStartInfo processStartInfo, out int exitCode)
    {
        try
        {
            exitCode = StartAndWaitForExit(processStartInfo);

            return true;
        }
        catch (System.ComponentModel.Win32Exception ex)
        {
            string message = $"Failed to start process '{processStartInfo.FileName}'";
            _logger.Error(ex, message);

            // A launch failure passes its native Win32 error code out through exitCode, and any
            // other exception passes -1; only the false return tells these values apart from a
            // real exit code.
            exitCode = ex.NativeErrorCode;

            return false;
        }
        catch (Exception ex)
        {
            string message = $"Failed to start process '{processStartInfo.FileName}'";
            _logger.Error(ex, message);
            exitCode = -1;

            return false;
        }
    }

    public bool TryStart(ProcessStartInfo processStartInfo)
    {
        try
        {
            // Reading output needs RedirectStandardOutput set and UseShellExecute false; without
            // these, reading StandardOutput throws and this method returns false.
            var message = StartAndGetOutput(processStartInfo);

            _logger.Info($"Process starter message: {message}");

            return true;
        }
        catch (Exception ex)
        {
            string message = $"Failed to start process '{processStartInfo.FileName}'";
            _logger.Error(ex, message);
            return false;
        }
    }

    public void Start(string fileName)
    {
        Start(CreateProcessStartInfo(fileName));
    }

    public IProcess? Start(ProcessStartInfo processStartInfo)
    {
        // Process.Start can return null when no new process is started; the wrapper is still
        // created around that null.
        var process = Process.Start(processStartInfo);

        return new ProcessWrapper(process);
    }

    /// <summary>
    /// Output is read to the end before waiting for exit, so a child that fills the output pipe
    /// buffer is not left blocked on writing.
    /// </summary>
    public string? StartAndGetOutput(ProcessStartInfo processStartInfo)
    {
        var process = Process.Start(processStartInfo);
        var output = process?.StandardOutput.ReadToEnd();
        process?.WaitForExit();

        return output;
    }

    public async Task<string?> StartAndGetOutputAsync(ProcessStartInfo processStartInfo)
    {
        var process = Process.Start(processStartInfo);
        // Returns when standard output closes, without waiting for the process to exit.
        return await process?.StandardOutput.ReadToEndAsync();
    }

    public async Task<bool> TryStartAsync(ProcessStartInfo processStartInfo)
    {
        try
        {
            var message = await StartAndGetOutputAsync(processStartInfo);

            _logger.Info($"Process starter message: {message}");

            return true;
        }
        catch (Exception ex)
        {
            string message = $"Failed to start process '{processStartInfo.FileName}'";
            _logger.Error(ex, message);
            return false;
        }
    }

    /// <summary>
    /// Waits with no timeout, so a child that never exits blocks the caller.
    /// </summary>
    private static int StartAndWaitForExit(ProcessStartInfo processStartInfo)
    {
        var process = new Process { StartInfo = processStartInfo };
        process.Start();
        process.WaitForExit();

        return process.ExitCode;
    }

    /// <summary>
    /// Shell execution means the standard streams cannot be redirected, so a start info built here
    /// suits only the launch-only and exit-code overloads.
    /// </summary>
    private static ProcessStartInfo CreateProcessStartInfo(string fileName)
    {
        return new ProcessStartInfo(fileName)
        {
            UseShellExecute = true,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden
        };
    }
}
