/*
 * Routes all loggers at Trace and above to one rolling file under roaming application data,
 * replacing any previous NLog configuration.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;

namespace TelleRen.ContextMenu.Commands;
public static class AppHelper
{
    public static void ConfigureLogging()
    {
        var configuration = new LoggingConfiguration();

        var fileTarget = new FileTarget
        {
            FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calvelix\\contextmenucommands.log"),
            Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
            ArchiveAboveSize = 1048576,
            ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
            MaxArchiveFiles = 100
        };

        configuration.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, fileTarget));

        LogManager.Configuration = configuration;
    }
}
