/*
 * Builds the whole NLog configuration and installs it through LogManager.Configuration. Rules are
 * checked in order. Because the "FeatureStatus" rule is Final, that logger writes only to the
 * feature-status file. Loggers whose names end in ".RepeatedFilter" get rules with the repeat
 * filter, every logger writes to the main log, and debug builds also write to the debugger. The
 * minimum level is Trace in debug and Info otherwise.
 */
using NLog;
using NLog.Config;
using NLog.Filters;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.Wrappers;
using Calvelix.Application.Constants;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Logging;

namespace Calvelix.Application.Logging;

public static class LoggingConfig
{
    public static void Configure(EnvironmentNameProvider environmentNameProvider)
    {
        var config = new LoggingConfiguration();

        var logFileTarget = new AsyncTargetWrapper("logfile", CreateFileTarget(LogPaths.LogFullPath));
        var featureStatusFileTarget = new AsyncTargetWrapper("featureStatusLogFile", CreateFileTarget(LogPaths.FeatureStatusLogPath));
        var level = environmentNameProvider.IsDebug ? LogLevel.Trace : LogLevel.Info;
        // Final stops this logger's events from also matching the "*" rules that follow.
        config.LoggingRules.Add(new LoggingRule("FeatureStatus", level, featureStatusFileTarget) { Final = true });

        config.AddNamedLoggerRules("*.RepeatedFilter", logFileTarget, level, environmentNameProvider, CreateRepeatedFilter());

        config.LoggingRules.Add(new LoggingRule("*", level, logFileTarget));

        if (environmentNameProvider.IsDebug)
        {
            var debuggerTarget = CreateDebuggerTarget();
            config.LoggingRules.Add(new LoggingRule("*", level, debuggerTarget));
        }

        LogManager.Configuration = config;
    }

    /// <summary>
    /// Each file is archived once it grows past Bytes.InMegabyte, and at most 3 archives named by
    /// date and sequence are kept.
    /// </summary>
    private static FileTarget CreateFileTarget(string fileName) =>
        new()
        {
            FileName = fileName,
            Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
            ArchiveAboveSize = Bytes.InMegabyte,
            ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
            MaxArchiveFiles = 3
        };

    private static DebuggerTarget CreateDebuggerTarget() =>
        new() { Layout = "${longdate}|${uppercase:${level}}|${message}|${exception:format=tostring}" };

    /// <summary>
    /// Ignores events whose logger and message repeat within 30 seconds. It tracks up to 1,000
    /// distinct entries and adds the suppressed count in the form " (Count: n)".
    /// </summary>
    private static WhenRepeatedFilter CreateRepeatedFilter() =>
        new()
        {
            Layout = "${logger}|${message}",
            IncludeFirst = false,
            Action = FilterResult.Ignore,
            FilterCountMessageAppendFormat = " (Count: {0})",
            MaxFilterCacheSize = 1_000,
            TimeoutSeconds = 30
        };
}
