/*
 * Handles the uninstall command in the same way as install but calls Uninstall. A missing INF file
 * or any exception thrown by the setup is logged and reported as false, so Execute does not throw
 * to its caller.
 */
using NLog;
using System;

namespace TelleRen.WebcamProtection.Installer.CommandHandlers
{
    public class UninstallCommandHandler : CommandHandlerBase
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public override bool Execute(string driverInfFilePath)
        {
            try
            {
                EnsureDriverInfExists(driverInfFilePath);

                var driverSetup = CreateDriverSetup(driverInfFilePath);

                var uninstallResult = driverSetup.Uninstall();

                _logger.Info($"Finished uninstalling driver, result: {uninstallResult}");

                return uninstallResult;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Uninstallation failed");
                return false;
            }
        }
    }
}
