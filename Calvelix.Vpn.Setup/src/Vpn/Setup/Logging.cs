/*
 * Replaces NLog's global configuration so that every logger writes all levels, from Trace upward,
 * to a single file in the temp folder.
 */
using System.IO;
using NLog.Config;
using NLog.Targets;
using Calvelix.Utilities.Storage;

namespace Calvelix.Vpn.Setup
{
    public static class Logging
    {
        public static void Configure()
        {
            var config = new LoggingConfiguration();

            var tempFileName = Path.Combine(Path.GetTempPath(), "vpn-setup-runner.log");
            // The file is archived once it passes one megabyte. Archives are numbered by date and
            // sequence, and at most 100 are kept.
            var fileTarget = new FileTarget
            {
                FileName = tempFileName,
                Layout = "${time} [${logger}] ${level:uppercase=true:truncate=100000}: ${message}",
                ArchiveAboveSize = StorageSizes.BytesPerMegabyte,
                ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
                MaxArchiveFiles = 100,
            };

            config.LoggingRules.Add(new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, fileTarget));
            NLog.LogManager.Configuration = config;
        }
    }
}
