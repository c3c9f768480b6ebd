/*
 * Exposes a System.Diagnostics.Process through IProcess by forwarding each member to the wrapped
 * instance. Only Dispose checks for null; every other member uses the process directly, so each
 * one throws NullReferenceException when the wrapper holds null, which ProcessStarter.Start can
 * produce.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.SystemProcesses;

public class ProcessWrapper : IProcess, IDisposable
{
    private readonly Process? _process;

    public ProcessWrapper(Process? process)
    {
        _process = process;
    }

    public IntPtr Handle => _process.Handle;

    public ProcessModuleCollection Modules => _process.Modules;

    public Task WaitForExitAsync()
    {
        return _process.WaitForExitAsync();
    }

    public void Kill() => _process.Kill();

    public Task<bool> WaitForExitAsync(TimeSpan timeout)
    {
        return _process.WaitForExitAsync(timeout);
    }

    public Task WaitForExitAsync(CancellationToken cancellationToken)
    {
        return _process.WaitForExitAsync(cancellationToken);
    }

    public IntPtr MainWindowHandle => _process.MainWindowHandle;

    public int Id => _process.Id;

    public string? ProcessName => _process.ProcessName;

    /// <summary>
    /// Reading ExitCode throws until the process has exited.
    /// </summary>
    public int ExitCode => _process.ExitCode;

    public void Dispose()
    {
        _process?.Dispose();
    }
}
