using NLog;
using NLog.Config;
using NLog.Targets;
using Calvelix.Utilities.Storage;

namespace Calvelix.Utilities.Logging;

/// <summary>
/// The setup programs' default logging (Calvelix.Setup, TelleRen.Setup, Calvelix.Vpn.Setup):
/// every logger, Trace and above, goes to one file, archived past 1 MiB with at most
/// maxArchiveFiles archives kept.
/// </summary>
public static class LoggingConfigurator
{
    public static LoggingConfiguration ConfigureDefault(string logFilePath, int maxArchiveFiles)
    {
        var configuration = new LoggingConfiguration();

        var fileTarget = new FileTarget
        {
            FileName = logFilePath,
            Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
            ArchiveAboveSize = StorageSizes.BytesPerMegabyte,
            ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
            MaxArchiveFiles = maxArchiveFiles,
        };

        configuration.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, fileTarget));

        return configuration;
    }
}
