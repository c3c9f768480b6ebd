/*
 * Extends ServiceController with a StatusChanged event raised from background tasks. At
 * construction, each ServiceControllerStatus value other than the current one gets a task that
 * polls WaitForStatus in 250 ms slices. When a status is reached, the event fires with it and all
 * statuses are armed again, skipping the one now current and any still waiting. Disposing cancels
 * the polling loops, and the explicit interface members forward to the base class.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.ServiceProcess;

namespace Calvelix.Utilities.OperatingSystem;

[SupportedOSPlatform("windows")]
public class TraceableServiceController : ServiceController, ITraceableServiceController
{
    public TraceableServiceController(string serviceName) : base(serviceName)
    {
        // Field initializers have already filled _statuses, and seeding a null entry per status
        // lets the indexer in PrepareStatusTaskForWait find every key.
        _statuses.ForEach(x => _tasks.TryAdd(x, null));
        StartListening();
    }

    public event EventHandler<TraceableServiceStatusEventArgs>? StatusChanged;
    /// <summary>
    /// Hides the base property and refreshes before each read, so every read queries the service
    /// anew; callers holding a plain ServiceController reference get the unrefreshed base value.
    /// </summary>
    public new ServiceControllerStatus Status
    {
        get
        {
            Refresh();
            return base.Status;
        }
    }

    private readonly ConcurrentDictionary<ServiceControllerStatus, Task?> _tasks = new();
    private readonly List<ServiceControllerStatus> _statuses = GetServiceControllerStatuses();
    private readonly CancellationTokenSource _cancellation = new();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _cancellation.Cancel();
        }

        base.Dispose(disposing);
    }

    protected virtual void OnStatusChanged(TraceableServiceStatusEventArgs e)
    {
        StatusChanged?.Invoke(this, e);
    }

    private void StartListening()
    {
        _statuses.ForEach(PrepareStatusTaskForWait);
    }

    private void PrepareStatusTaskForWait(ServiceControllerStatus status)
    {
        // The status already in effect gets no waiter, since WaitForStatus would return at once
        // and fire the event immediately.
        if (Status == status)
        {
            return;
        }

        // A waiter still running for this status is kept, so repeated arming never starts two
        // tasks for one status.
        if (_tasks[status] is { IsCompleted: false })
        {
            return;
        }

        // After Stopped is reached, for example, the event fires with Stopped and StartListening
        // arms Running and the others, while Stopped is skipped because it is now current.
        _tasks[status] = Task.Run(() =>
        {
            // Waits in short slices until the status is reached or the controller is disposed.
            while (!_cancellation.IsCancellationRequested)
            {
                try
                {
                    // The short timeout makes the loop recheck cancellation about every quarter
                    // second; a timeout is swallowed and the wait retried.
                    WaitForStatus(status, TimeSpan.FromMilliseconds(250));
                    break;
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                }
            }

            // A loop ended by disposal returns without raising the event or arming further
            // waiters.
            if (_cancellation.IsCancellationRequested)
            {
                return;
            }

            OnStatusChanged(new TraceableServiceStatusEventArgs(status));
            StartListening();
        });
    }

    private static List<ServiceControllerStatus> GetServiceControllerStatuses()
    {
        return Enum
            .GetValues(typeof(ServiceControllerStatus))
            .Cast<ServiceControllerStatus>()
            .ToList();
    }

    /// <summary>
    /// Each explicit interface member forwards directly to the inherited ServiceController member
    /// of the same name.
    /// </summary>
    IContainer ITraceableServiceController.Container => base.Container;
    bool ITraceableServiceController.CanPauseAndContinue => CanPauseAndContinue;
    bool ITraceableServiceController.CanShutdown => CanShutdown;
    bool ITraceableServiceController.CanStop => CanStop;
    ServiceController[] ITraceableServiceController.DependentServices => DependentServices;
    string ITraceableServiceController.DisplayName { get => DisplayName; set => DisplayName = value; }
    string ITraceableServiceController.MachineName { get => MachineName; set => MachineName = value; }
    SafeHandle ITraceableServiceController.ServiceHandle => ServiceHandle;
    string ITraceableServiceController.ServiceName { get => ServiceName; set => ServiceName = value; }
    ServiceController[] ITraceableServiceController.ServicesDependedOn => ServicesDependedOn;
    ServiceType ITraceableServiceController.ServiceType => ServiceType;
    ServiceStartMode ITraceableServiceController.StartType => StartType;

    object ITraceableServiceController.GetLifetimeService() => GetLifetimeService();
    void ITraceableServiceController.Close() => Close();
    void ITraceableServiceController.Continue() => Continue();
    void ITraceableServiceController.ExecuteCommand(int command) => ExecuteCommand(command);
    void ITraceableServiceController.Pause() => Pause();
    void ITraceableServiceController.Refresh() => Refresh();
    void ITraceableServiceController.Start() => Start();
    void ITraceableServiceController.Start(string[] args) => Start(args);
    void ITraceableServiceController.Stop() => Stop();
    void ITraceableServiceController.WaitForStatus(ServiceControllerStatus desiredStatus) => WaitForStatus(desiredStatus);
    void ITraceableServiceController.WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout) => WaitForStatus(desiredStatus, timeout);
}

public class TraceableServiceStatusEventArgs(ServiceControllerStatus status) : EventArgs
{
    /// <summary>
    /// Carries the status that was reached when the event fired.
    /// </summary>
    public ServiceControllerStatus Status { get; private set; } = status;
}
