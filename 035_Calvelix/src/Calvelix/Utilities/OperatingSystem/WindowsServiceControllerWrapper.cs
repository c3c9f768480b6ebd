using System;
using System.Diagnostics;
using System.ServiceProcess;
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

        public bool IsRunning => _serviceController.Status == ServiceControllerStatus.Running;

        public ServiceControllerStatus Status => _serviceController.Status;

        public void Start()
        {
            _serviceController.Start();
        }

        /// <summary>
        /// Runs sc.exe through the shell with the "runas" verb so Windows prompts for elevation.
        /// Failures, including a non-zero exit code, are logged and never thrown.
        /// </summary>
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

                await process.WaitForExitAsync();

                if (process.ExitCode != 0)
                {
                    _logger.Error($"Error starting process, exit code {process.ExitCode}");
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Completes as soon as the service reaches Running or Stopped, or when a wait times out.
        /// The timeout exception stays inside the finished task, so this method does not throw on
        /// timeout. The other wait keeps running until its own timeout.
        /// </summary>
        public async Task WaitUntilRunningOrStopped(TimeSpan timeout)
        {
            var waiter = Task.WhenAny
            (
                Task.Run(() => _serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout)),
                Task.Run(() => _serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout))
            );

            await waiter;
        }
    }
}
