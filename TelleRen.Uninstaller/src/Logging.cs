/*
 * Configures NLog in code so that every logger in the process, at Trace level and above, writes to
 * one file in the user's temp folder. Program's static constructor calls Configure before Main
 * runs.
 */
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace TelleRen.Uninstaller
{
    public static class Logging
    {
        public static void Configure()
        {
            LoggingConfiguration config = new LoggingConfiguration();

            // Once the file passes 1 MiB (1048576 bytes), it is archived with a date and sequence
            // number in its name. Only the newest 100 archives are kept. TopicName and Action stay
            // blank unless a log call sets those event properties.
            FileTarget fileTarget = new FileTarget
                                    {
                                        FileName = Path.Combine(Path.GetTempPath(), "TelleRenUninstaller.Log"),
                                        Layout = @"${longdate}|${level:uppercase=true}|${event-properties:item=TopicName}|${event-properties:item=Action}|${exception:format=tostring}|${message}",
                                        ArchiveAboveSize = 1048576,
                                        ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
                                        MaxArchiveFiles = 100
                                    };

            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, fileTarget));
            LogManager.Configuration = config;
        }
    }
}
