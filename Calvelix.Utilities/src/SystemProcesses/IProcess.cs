/*
 * Exposes the parts of an operating system process that the program uses: its identifiers, window
 * and process handles, loaded modules and exit code. It also offers waits for exit, with or
 * without a timeout or cancellation, and a kill.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.SystemProcesses;

public interface IProcess : IDisposable
{
    public int Id { get; }

    public string ProcessName { get; }

    public int ExitCode { get; }

    public IntPtr MainWindowHandle { get; }

    public IntPtr Handle { get; }

    public ProcessModuleCollection Modules { get; }

    public Task WaitForExitAsync();

    public void Kill();

    public Task<bool> WaitForExitAsync(TimeSpan timeout);

    public Task WaitForExitAsync(CancellationToken cancellationToken);
}
