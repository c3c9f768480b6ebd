/*
 * Reports whether the installed Windows service with the given name is in the Running state. Each
 * check enumerates all services and matches the name case-insensitively using the invariant
 * culture. A missing service logs a warning and counts as not running, as do stopped, starting or
 * paused states.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using NLog;

namespace TelleRen.WinShell.Services
{
    public class AntivirusWindowsService : IAntivirusService
    {
        private readonly string _serviceName;
        private readonly static ILogger _logger = LogManager.GetCurrentClassLogger();

        public AntivirusWindowsService(string serviceName)
        {
            _serviceName = serviceName;
        }

        public bool IsRunning()
        {
            var antivirusService = GetAntivirusService();

            // With the null-conditional operator, a missing service compares as null, which is not
            // Running, giving false.
            return antivirusService?.Status == ServiceControllerStatus.Running;
        }

        private ServiceController GetAntivirusService()
        {
            var serviceController = ServiceController.GetServices().FirstOrDefault(IsAntivirusService);
            if (serviceController == null)
            {
                _logger.Warn("Antivirus service not found");
            }

            return serviceController;
        }

        private bool IsAntivirusService(ServiceController service)
        {
            // The comparison uses ServiceName, the short key name, not the display name.
            return _serviceName.Equals(service.ServiceName, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
