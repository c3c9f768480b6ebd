/*
 * Builds a fresh NLog configuration in which every logger writes through an asynchronous wrapper
 * to a size-limited file under the user's application data folder, then installs it globally. The
 * minimum level is Trace when the environment provider reports debug, and Info otherwise.
 */
using NLog;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using LogLevel = NLog.LogLevel;
using Calvelix.Utilities.Environments;

namespace TelleRen.WinShell.Configuration
{
    /// <summary>
    /// Minimalist wrapper for configuring NLog. 
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "Contains only configuration.")]
    public static class LoggingConfig
    {
        /// <summary>
        /// Configures and sets NLog configuration.
        /// </summary>
        /// <param name="environmentNameProvider"></param>
        public static void ConfigureLogging(EnvironmentNameProvider environmentNameProvider)
        {
            var config = new NLog.Config.LoggingConfiguration();

            // The async wrapper queues entries, so callers do not wait on file writes.
            var asyncTarget = new NLog.Targets.Wrappers.AsyncTargetWrapper("antivirusWinShell", CreateFileTarget("antivirusWinShell.log"));

            var logLevel = environmentNameProvider.IsDebug ? LogLevel.Trace : LogLevel.Info;

            config.LoggingRules.Add(new NLog.Config.LoggingRule("*", logLevel, asyncTarget));
            // Assigning replaces any earlier configuration, so a second call discards previous
            // rules and targets.
            LogManager.Configuration = config;
        }

        private static NLog.Targets.FileTarget CreateFileTarget(string fileName)
        {
            // Files roll over past 4 MB, keeping at most ten date-and-sequence archives.
            return new NLog.Targets.FileTarget
            {
                FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calvelix", fileName),
                Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
                ArchiveAboveSize = 4 * 1024 * 1024, // 4 MB
                ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.DateAndSequence,
                MaxArchiveFiles = 10
            };
        }
    }
}
