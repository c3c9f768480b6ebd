/*
 * Wraps one ServiceController so callers can handle an installed Windows service through
 * IWindowsService: status checks, starting and stopping, awaitable waits for a target status, a
 * full restart, and a start through sc.exe. The Try methods and Restart turn the service errors
 * they catch into a logged false, while Start, Stop and the waits let exceptions reach the caller.
 * Each wait runs the blocking WaitForStatus on a thread-pool thread through Task.Run, so callers
 * can await it. The wrapper owns the controller it is given and releases it in Dispose.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Utilities.OperatingSystem
{
    public class WindowsServiceControllerWrapper : IWindowsService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ServiceController _serviceController;

        public WindowsServiceControllerWrapper(ServiceController service)
        {
            _serviceController = service;
        }

        /// <summary>
        /// The status getters read the controller's cached status; Restart calls Refresh to update
        /// it, and WaitForStatus updates it while it waits.
        /// </summary>
        public bool IsRunning => _serviceController.Status == ServiceControllerStatus.Running;

        public ServiceControllerStatus Status => _serviceController.Status;

        public bool IsStarting => _serviceController.Status == ServiceControllerStatus.StartPending;

        public string ServiceName => _serviceController.ServiceName;

        /// <summary>
        /// How long Restart waits for the service to stop and then to run again.
        /// </summary>
        private static readonly TimeSpan RestartStepTimeout = TimeSpan.FromSeconds(30);

        public void Start()
        {
            _serviceController.Start();
        }

        /// <summary>
        /// False, with the error logged, when the service cannot be started.
        /// </summary>
        public bool TryStart()
        {
            try
            {
                Start();
                return true;
            }
            catch (Exception e) when (e is InvalidOperationException or Win32Exception)
            {
                _logger.Error(e, $"Cannot start service {ServiceName}");
                return false;
            }
        }

        public void Stop()
        {
            _serviceController.Stop();
        }

        /// <summary>
        /// False, with the error logged, when the service cannot be stopped.
        /// </summary>
        public bool TryStop()
        {
            try
            {
                Stop();
                return true;
            }
            catch (Exception e) when (e is InvalidOperationException or Win32Exception)
            {
                _logger.Error(e, $"Cannot stop service {ServiceName}");
                return false;
            }
        }

        /// <summary>
        /// Throws System.ServiceProcess.TimeoutException when the status is not reached in time.
        /// </summary>
        public Task WaitUntilRunning(TimeSpan timeout)
        {
            // WaitForStatus blocks until the status matches or the timeout passes, and Task.Run
            // moves that block off the caller's thread, so the exception surfaces when the task is
            // awaited.
            return Task.Run(() => _serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout));
        }

        public Task WaitUntilStopped(TimeSpan timeout)
        {
            return Task.Run(() => _serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout));
        }

        /// <summary>
        /// Stops the service if it is not stopped, then starts it and waits until it runs. Any
        /// failure is logged and gives false.
        /// </summary>
        public async Task<bool> Restart()
        {
            try
            {
                // Refresh drops the cached status so the check below sees the current state.
                _serviceController.Refresh();
                // Any state but Stopped, pending ones included, goes through Stop first. If Stop
                // or the stop wait throws, the catch returns false and Start is never tried. Each
                // wait has its own 30 s limit, so a restart can take up to about 60 s before it
                // fails.
                if (_serviceController.Status != ServiceControllerStatus.Stopped)
                {
                    Stop();
                    await WaitUntilStopped(RestartStepTimeout);
                }

                Start();
                await WaitUntilRunning(RestartStepTimeout);
                return true;
            }
            catch (Exception e) when (e is InvalidOperationException or Win32Exception or System.ServiceProcess.TimeoutException)
            {
                _logger.Error(e, $"Cannot restart service {ServiceName}");
                return false;
            }
        }

        /// <summary>
        /// Releases the controller passed to the constructor, after which no member can be used.
        /// </summary>
        public void Dispose()
        {
            _serviceController.Dispose();
        }

        public async Task StartAsAdmin()
        {
            try
            {
                var startInfo = new ProcessStartInfo("sc.exe",
                    $"start {_serviceController.ServiceName}")
                { Verb = "runas", WindowStyle = ProcessWindowStyle.Hidden };

                var process = Process.Start(startInfo);

                if (process == null)
                {
                    _logger.Error("Error starting process");

                    return;
                }

                // Waits for sc.exe to finish so its exit code can be checked; a nonzero code is
                // only logged.
                await process.WaitForExitAsync();

                if (process.ExitCode != 0)
                {
                    _logger.Error($"Error starting process, exit code {process.ExitCode}");
                }
            }
            catch (Exception e)
            {
                // Every exception ends here and is logged, so the returned task completes normally
                // whether or not the service started.
                _logger.Error(e, e.Message);
            }
        }

        public async Task WaitUntilRunningOrStopped(TimeSpan timeout, CancellationToken cancellationToken = default)
        {
            // Two waits run side by side and WhenAny finishes with whichever ends first. Awaiting
            // WhenAny does not rethrow that task's exception, so a timeout also lets this method
            // complete normally. The token goes only to Task.Run, so it can keep a wait from
            // starting but does not interrupt a WaitForStatus that is already running.
            var waiter = Task.WhenAny
            (
                Task.Run(() => _serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout), cancellationToken),
                Task.Run(() => _serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout), cancellationToken)
            );

            await waiter;
        }
    }
}
