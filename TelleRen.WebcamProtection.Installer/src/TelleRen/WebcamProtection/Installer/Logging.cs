/*
 * Sets up NLog in code and replaces any existing configuration. Every logger then writes Trace
 * level and above to one file in the temp folder.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System.IO;

namespace TelleRen.WebcamProtection.Installer
{
    /// <summary>
    /// A helper class for configuring NLog.
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// Configures NLog logging.
        /// </summary>
        public static void Configure()
        {
            var configuration = new LoggingConfiguration();

            var logDir = Path.GetTempPath();
            var logFile = Path.Combine(logDir, "antivirusWebcamProtectionSetup.log");

            // The file rolls over once it passes 1048576 bytes (1 MiB). Archives are named by date
            // and sequence, and at most 100 are kept.
            var fileTarget = new FileTarget
            {
                FileName = logFile,
                Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
                ArchiveAboveSize = 1048576,
                ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
                MaxArchiveFiles = 100,
            };
            configuration.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, fileTarget));

            LogManager.Configuration = configuration;
        }
    }
}
