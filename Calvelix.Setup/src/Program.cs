/*
 * Entry point of the setup program. It logs and checks the arguments, parses them into command
 * names and runs those commands in order, returning 0 when all succeed and -1 otherwise. Logging
 * and the service provider are set up once in the static constructor, and analytics are flushed
 * before exit whatever the outcome.
 */
using Microsoft.Extensions.DependencyInjection;
using NLog;
using NLog.Common;
using Calvelix.Setup.Commands;
using Calvelix.Setup.Configuration;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Parsing;

namespace Calvelix.Setup;

internal class Program
{
    private static readonly IServiceProvider _serviceProvider;
    
    private static readonly ILogger _logger;

    /// <summary>
    /// An exception here surfaces as TypeInitializationException before Main runs, so Main's catch
    /// never sees it.
    /// </summary>
    static Program()
    {
        _logger = LogManager.GetCurrentClassLogger();

        LogManager.Configuration = LoggingConfigurator.ConfigureDefault(Path.Combine(Path.GetTempPath(), "appSetup.log"), 5);

        _serviceProvider = ContainerConfig.BuildServiceProvider();
    }

    public static async Task<int> Main(string[] args)
    {
        try
        {
            LogArguments(args);
            ValidateArguments(args);
            var commands = ParseCommands(args);

            return await ExecuteCommands(commands);
        }
        catch (Exception exception)
        {
            // Only exceptions reach analytics. A command that returns a failed result is logged
            // but not reported.
            SendFailedToAnalytics(exception);
            _logger.Error(exception, "Failed to execute");

            return -1;
        }
        finally
        {
            // Runs on success, on failure and on exception, so telemetry is flushed before the
            // process exits.
            await EnsureAnalyticsSent();
        }
    }

    private static void SendFailedToAnalytics(Exception exception)
    {
        var analyticsLogger = _serviceProvider.GetService<IAnalyticsLogger>()!;

        analyticsLogger.Error(exception);
    }

    private static async Task EnsureAnalyticsSent()
    {
        var analyticsLogger = _serviceProvider.GetService<IAnalyticsLogger>()!;

        await analyticsLogger.Flush();
    }

    private static string[] ParseCommands(string[] args)
    {
        var commandLineArgumentsParser = _serviceProvider.GetService<ICommandLineArgumentsParser>()!;
        return commandLineArgumentsParser.ParseSetupProgramCommandArguments(args);
    }

    private static async Task<int> ExecuteCommands(string[] commands)
    {
        var commandExecutor = _serviceProvider.GetService<ICommandExecutor>()!;

        // Commands run one after another, and the first failure stops the rest. For example, if
        // the first of two commands fails, the second never runs and -1 is returned.
        foreach (var command in commands)
        {
            var result = await commandExecutor.Execute(command);

            if (result.IsFailed)
            {
                _logger.Error("Execution failed for command: " + command);
                return -1;
            }
        }

        return 0;
    }

    private static void ValidateArguments(string[] args)
    {
        if (args == null || args.Length == 0)
        {
            throw new ArgumentException("Missing arguments");
        }
    }

    private static void LogArguments(string[] args)
    {
        var joinedArgs = string.Join(", ", args);
        _logger.Info("Args: " + joinedArgs);
    }
}
