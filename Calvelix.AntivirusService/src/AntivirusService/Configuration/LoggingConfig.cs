/*
 * Sets up NLog in two stages. The builder overload clears the default providers and routes
 * Microsoft logging through NLog. The app overload runs once services exist and builds the rules
 * and targets. Output goes to the colored console and to asynchronous file targets in a Calvelix
 * folder under common application data.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Config;
using NLog.Filters;
using NLog.Targets;
using NLog.Targets.Wrappers;
using NLog.Web;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Logging;
using Layout = NLog.Layouts.Layout;
using Logger = NLog.Logger;
using LogLevel = NLog.LogLevel;
using Path = System.IO.Path;
using SpecialFolder = System.Environment.SpecialFolder;

namespace Calvelix.AntivirusService.Configuration;

public static class LoggingConfig
{
    public static WebApplicationBuilder ConfigureLogging(this WebApplicationBuilder builder)
    {
        builder.Logging.ClearProviders();
        // Information is the minimum level for Microsoft logging, while the NLog rules below set
        // their own levels per logger name.
        builder.Logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Information);
        builder.Host.UseNLog();

        return builder;
    }

    public static WebApplication ConfigureLogging(this WebApplication app)
    {
        // The provider is assumed to be registered. If it is not, null is passed on to the rule
        // setup.
        var environmentNameProvider = app.Services.GetService<IEnvironmentNameProvider>()!;
        ConfigureLogging(environmentNameProvider);

        return app;
    }

    public static void ConfigureLogging(IEnvironmentNameProvider environmentNameProvider)
    {
        var config = new LoggingConfiguration();

        var consoleTarget = new ColoredConsoleTarget();
        var mainAsyncTarget = new AsyncTargetWrapper("antivirusLog", CreateFileTarget("antivirusLog.log"));
        var webcamProtectionDriverLogger = new AsyncTargetWrapper("webcamProtectionDriver", CreateFileTarget("webcamProtectionDriver.log"));

        // Rules are added in this order. Webcam driver loggers get their own file from Debug
        // upward. Quartz loggers go to the main file from Warn. RepeatedFilter loggers get the
        // duplicate filter, and the wildcard rule covers every logger from Trace.
        config.AddNamedLoggerRules("*.WebcamProtectionDriverLogger", webcamProtectionDriverLogger, consoleTarget, LogLevel.Debug, environmentNameProvider);
        config.AddNamedLoggerRules("Quartz.*", mainAsyncTarget, consoleTarget, LogLevel.Warn, environmentNameProvider);
        config.AddNamedLoggerRules("*.RepeatedFilter", mainAsyncTarget, consoleTarget, LogLevel.Trace, environmentNameProvider, CreateRepeatedFilter());
        config.AddNamedLoggerRules("*", mainAsyncTarget, consoleTarget, LogLevel.Trace, environmentNameProvider);

        // Assigning Configuration applies these rules to NLog right away, replacing any earlier
        // configuration.
        LogManager.Configuration = config;
    }

    private static FileTarget CreateFileTarget(string fileName)
    {
        // Each file rolls over once it exceeds 4 * 1024 * 1024 = 4,194,304 bytes. Archives are
        // numbered by date and sequence, and at most 10 are kept.
        return new FileTarget
        {
            FileName = Path.Combine(Environment.GetFolderPath(SpecialFolder.CommonApplicationData), "Calvelix", fileName),
            Layout = "${longdate}|${uppercase:${level}}|${logger}|${message}|${exception:format=tostring}",
            ArchiveAboveSize = 4 * 1024 * 1024,
            ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
            MaxArchiveFiles = 10,
        };
    }

    private static WhenRepeatedFilter CreateRepeatedFilter()
    {
        // The same logger and message pair repeated within 30 seconds is ignored after the first,
        // which still passes because IncludeFirst is false. A later logged entry gets " (Count:
        // n)" appended, and up to 1000 distinct pairs are tracked.
        return new WhenRepeatedFilter
        {
            Layout = "${logger}|${message}",
            IncludeFirst = false,
            Action = FilterResult.Ignore,
            FilterCountMessageAppendFormat = " (Count: {0})",
            MaxFilterCacheSize = 1000,
            TimeoutSeconds = 30,
        };
    }
}
