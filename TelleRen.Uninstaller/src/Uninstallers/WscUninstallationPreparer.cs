/*
 * Prepares Windows Security Center for removal of the antivirus product. It first re-registers the
 * product with realtime protection off, passing the UI executable in the service folder and a
 * second copy under bin. It then reports security state on, unregisters remediation and calls
 * PrepareToUninstall, and finally stops the Windows service. Every failure is logged and
 * swallowed, so Program goes on to run the installer even if this preparation fails.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using NLog;
using TelleRen.Uninstaller.Options;
using Calvelix.AntivirusLibrary.WindowsSecurity;
using Calvelix.AntivirusLibrary.WindowsSecurity.Models;
using Calvelix.AntivirusLibrary.WindowsSecurity.Startup;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace TelleRen.Uninstaller.Uninstallers
{
    public class WscUninstallationPreparer
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly AntivirusServiceOptions options;

        public WscUninstallationPreparer(AntivirusServiceOptions options)
        {
            this.options = options;
        }

        public void PrepareForUninstall(LicenseInformation license)
        {
            try
            {
                Logger.Info("Updating SecurityCenter before uninstall.");
                Logger.Info("CalvelixAV SS UI path: " + GetUiExecutablePath());
                Logger.Info("CalvelixAV SS UI args: " + GetCompatibleModeUiExecutablePath());

                WscStartupOptions popOptions = new WscStartupOptions(GetUiExecutablePath(), GetCompatibleModeUiExecutablePath());
                // One service instance is shared by the registration and by the remediation calls
                // below.
                IWscService service = new WscService();
                WscStartup popRegistration = new WscStartup(service, popOptions);
                popRegistration.Register(license, RealtimeProtectionStatus.Off);

                // Remediation runs before the service stop. If any remediation call throws, the
                // outer catch ends the method, so the stop is skipped as well.
                EnsureNoPopUpRemediation(service);
                EnsureServiceIsStopped();

                Logger.Info("Security Center update finished.");
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Could not process WSC.");
            }
        }

        private static void EnsureServiceIsStopped()
        {
            try
            {
                // The service is found by its exact service name among all installed services. No
                // match means there is nothing to stop.
                ServiceController service = ServiceController.GetServices().FirstOrDefault(h => h.ServiceName == "Calvelix Antivirus");
                if (service == null)
                {
                    Logger.Warn("Service controller is null.");
                    return;
                }

                // Only an already stopped service returns early. Every other state, such as
                // running or paused, goes on to Stop.
                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    Logger.Warn("Can not update Remediation. Service is not running.");
                    return;
                }

                service.Stop();
                // This waits at most ten seconds. On timeout WaitForStatus throws, and the catch
                // logs that as a warning rather than failing the preparation.
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                Logger.Info("Service stopped.");
            }
            catch (Exception exception)
            {
                Logger.Warn(exception, "Could not stop SS service.");
            }
        }

        /// <summary>
        /// There is no local catch here, so any failure propagates to PrepareForUninstall.
        /// </summary>
        private static void EnsureNoPopUpRemediation(IWscService service)
        {
            service.UpdateStatus(SecurityState.On, false); // after update the popup will appear.
            service.UnregisterRemediation(); // clear pop_up
            service.PrepareToUninstall(); // regster pop-up with uninstaller app
        }

        private string GetUiExecutablePath()
        {
            return Path.Combine(options.ServiceDirectory, "Calvelix-Antivirus.exe");
        }

        private string GetCompatibleModeUiExecutablePath()
        {
            // Same file name as the UI path, but inside the bin subfolder.
            return Path.Combine(options.ServiceDirectory, "bin", "Calvelix-Antivirus.exe");
        }
    }
}
