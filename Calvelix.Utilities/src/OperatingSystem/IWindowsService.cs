/*
 * Wraps one Windows service: status flags, start and stop in throwing and bool-returning Try
 * forms, timed waits and restart. It extends IDisposable, so holders must dispose it.
 * WaitUntilRunningOrStopped alone also accepts a cancellation token.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.OperatingSystem;

public interface IWindowsService : IDisposable
{
    bool IsRunning { get; }

    bool IsStarting { get; }

    ServiceControllerStatus Status { get; }

    string ServiceName { get; }

    void Start();

    bool TryStart();

    void Stop();

    bool TryStop();

    Task WaitUntilRunning(TimeSpan timeout);

    Task WaitUntilStopped(TimeSpan timeout);

    Task<bool> Restart();

    Task WaitUntilRunningOrStopped(TimeSpan timeout, CancellationToken cancellationToken = default);
}
