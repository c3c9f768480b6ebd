/*
 * Sets up NLog once per process; later calls return at once because of the static flag. Messages
 * from every logger at Info or above go, through an asynchronous wrapper, to a log file under the
 * roaming AppData "Calvelix" folder. The file is archived above 1 MB and at most three archives
 * are kept.
 */
using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;

namespace BrivaRia.Logging;

public static class NLogConfiguration
{
    private static bool _isConfigured;

    public static void Configure()
    {
        if (_isConfigured)
        {
            return;
        }
        
        LoggingConfiguration config = new LoggingConfiguration();

        string extension = "diagnosticsLog";
        FileTarget logfile = new FileTarget()
        {
            FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Calvelix\\diagnosticsAppLog.log"),
            Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
            ArchiveAboveSize = 1048576, // Max Size 1MB
            ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
            MaxArchiveFiles = 3,
        };

        // Wrapper logger to address intermittent lock issue on FileDeleteException
        var asyncWrapper = new AsyncTargetWrapper(extension, logfile);

        // "*" matches every logger name, and Info is the lowest level written, so Debug and Trace
        // messages are dropped.
        config.LoggingRules.Add(new LoggingRule("*", LogLevel.Info, asyncWrapper));

        LogManager.Configuration = config;

        _isConfigured = true;
    }
}
