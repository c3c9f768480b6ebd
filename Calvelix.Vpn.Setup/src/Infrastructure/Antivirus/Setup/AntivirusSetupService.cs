/*
 * Finds the antivirus Windows service by name among all installed services, then checks whether it
 * is installed, starts it or waits for it to run. Every public method repeats the lookup, so no
 * ServiceController is kept between calls. Both "required" checks return true exactly when no
 * matching service exists. Start and wait failures are logged rather than thrown.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public class AntivirusSetupService : IAntivirusSetupService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly AntivirusServiceOptions _options;

        public AntivirusSetupService(AntivirusServiceOptions options)
        {
            _options = options;
        }

        public bool IsSetupRequired()
        {
            return FindAntivirusService() == null;
        }

        public bool IsServiceInstallationRequired()
        {
            return FindAntivirusService() == null;
        }

        public void StartServiceIfRequired()
        {
            var antivirusService = FindAntivirusService();

            // A missing service is only logged; the caller gets no signal from this method.
            if (antivirusService is null)
            {
                Logger.Warn("Can't start anti-virus service since it's not installed");
                return;
            }

            try
            {
                // Only a Stopped service is started; StartPending, Running, Paused and other
                // states are left as they are.
                if (antivirusService.Status == ServiceControllerStatus.Stopped)
                {
                    antivirusService.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Starting anti-virus service process faulted");
            }
        }

        public async Task<bool> WaitUntilRunning(TimeSpan timeout)
        {
            var antivirusService = FindAntivirusService();

            if (antivirusService is null)
            {
                Logger.Warn("Can't wait until anti-virus service is running since it's not installed");
                return false;
            }

            try
            {
                // WaitForStatus blocks, so it runs on the thread pool; when the timeout passes it
                // throws, which the catch below turns into false.
                await Task.Run(() => antivirusService.WaitForStatus(ServiceControllerStatus.Running, timeout));

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed waiting for service to start. It might be installing. Try again later");
                return false;
            }
        }

        private ServiceController FindAntivirusService()
        {
            var services = ServiceController.GetServices();
            // FirstOrDefault returns the first service whose name matches and null when none does,
            // which every caller treats as not installed.
            var service = services.FirstOrDefault(ControllerBelongsToAntivirus);
            return service;
        }

        private bool ControllerBelongsToAntivirus(ServiceController controller)
        {
            // Case-insensitive invariant comparison, so a configured "MyService" matches an
            // installed "MYSERVICE".
            return string.Equals(_options.ServiceName, controller.ServiceName, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
