/*
 * Base for installers that run an external process, with helpers to quote arguments, check an
 * installer's signature through the injected certificate validator, and run a process to
 * completion, optionally turning a failing exit code into an exception.
 */
using NLog;
using Calvelix.Utilities.Security;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace Calvelix.Utilities.Installation;

public abstract class ProcessInstallerBase
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly ICertificateValidator _certificateValidator;

    protected ProcessInstallerBase(ICertificateValidator certificateValidator)
    {
        _certificateValidator = certificateValidator;
    }

    protected static async Task<int> RunProcess(ProcessStartInfo startInfo)
    {
        var installProcess = new Process { StartInfo = startInfo };
        installProcess.Start();
        // WaitForExit blocks, so it runs on a thread-pool thread and the caller's await does not
        // block.
        await WaitForExit(installProcess);

        return installProcess.ExitCode;
    }

    protected static async Task RunProcessAndEnsureSuccessful(ProcessStartInfo startInfo)
    {
        EnsureSucceeded(await RunProcess(startInfo));
    }

    /// <summary>
    /// Any validator exception is logged and reported as false, whereas EnsureInstallerIsSigned
    /// lets it propagate.
    /// </summary>
    protected bool IsInstallerCertificateValid(string installerPath)
    {
        try
        {
            EnsureInstallerIsSigned(installerPath);
            return true;
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Certificate validation failed for: {installerPath}");
            return false;
        }
    }

    protected void EnsureInstallerIsSigned(string installerPath)
    {
        _certificateValidator.EnsureValid(installerPath);
    }

    protected static string BuildArguments(params string[] arguments)
    {
        // Every argument is wrapped in double quotes and joined by spaces: ("a", "b c") gives "a"
        // "b c".
        var quoted = arguments.Select(a => $"\"{a}\"");
        return string.Join(" ", quoted);
    }

    private static void EnsureSucceeded(int exitCode)
    {
        // A non-zero exit code becomes a Win32Exception carrying that code.
        if (exitCode != 0)
            throw new Win32Exception(exitCode);
    }

    private static Task WaitForExit(Process process)
    {
        return Task.Run(process.WaitForExit);
    }
}
