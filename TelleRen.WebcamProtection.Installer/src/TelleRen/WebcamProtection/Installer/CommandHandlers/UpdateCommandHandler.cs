/*
 * Handles the update command in two steps. UpdateDriver updates the driver only if the setup
 * reports that it is already installed. When that returns true, RestartWebcamDevices restarts all
 * webcams. Each step catches and logs its own exceptions. A missing INF file, an uninstalled
 * driver or a failed update yields false, while a failed restart is only logged and leaves the
 * result true.
 */
using NLog;
using System;

namespace TelleRen.WebcamProtection.Installer.CommandHandlers
{
    public class UpdateCommandHandler : CommandHandlerBase
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public override bool Execute(string driverInfFilePath)
        {
            var updateResult = UpdateDriver(driverInfFilePath);

            if (updateResult)
            {
                RestartWebcamDevices();
            }

            return updateResult;
        }

        private static bool UpdateDriver(string driverInfFilePath)
        {
            try
            {
                EnsureDriverInfExists(driverInfFilePath);

                var driverSetup = CreateDriverSetup(driverInfFilePath);

                // An absent driver counts as a failure, so update does not install one and Program
                // exits with -1.
                if (!driverSetup.IsInstalled())
                {
                    _logger.Info("Finished updating driver, will not update because not installed");
                    return false;
                }

                var updateResult = driverSetup.Update();

                _logger.Info($"Finished updating driver, result: {updateResult}");

                return updateResult;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Update failed");
                return false;
            }
        }

        private static void RestartWebcamDevices()
        {
            try
            {
                var webcamDeviceManager = CreateWebcamDeviceManager();

                var result = webcamDeviceManager.RestartAllWebcams();

                _logger.Info($"Finished restarting webcam devices, result: {result}");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to restart webcam devices");
            }
        }
    }
}
