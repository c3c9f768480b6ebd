/*
 * Handles the install command. It checks that the INF file exists, builds a driver setup for it
 * and runs Install, then logs and returns that result. Any exception, including one for a missing
 * INF file, is logged and turned into false, so Execute does not throw.
 */
using NLog;
using System;

namespace TelleRen.WebcamProtection.Installer.CommandHandlers
{
    public class InstallCommandHandler : CommandHandlerBase
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public override bool Execute(string driverInfFilePath)
        {
            try
            {
                EnsureDriverInfExists(driverInfFilePath);

                var driverSetup = CreateDriverSetup(driverInfFilePath);

                var installResult = driverSetup.Install();

                _logger.Info($"Finished installing driver, result: {installResult}");

                return installResult;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Installation failed");
                return false;
            }
        }
    }
}
