/*
 * Entry point of the setup executable. The static constructor runs before Main: it sends NLog
 * output to antivirusSetup.log in the temp folder and builds the service container. Main logs and
 * validates the arguments, parses them into command names, and runs those commands in order,
 * stopping at the first one that fails. It returns 0 on success, and -1 on a failed command or on
 * any exception. The finally block flushes analytics, so a reported exception is sent before the
 * process exits.
 */
using Microsoft.Extensions.DependencyInjection;
using NLog;
using TelleRen.Setup.Commands;
using TelleRen.Setup.Configuration;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Parsing;
using System.IO;

namespace TelleRen.Setup
{
    internal class Program
    {
        private static readonly ILogger _logger;
        private static readonly IServiceProvider _serviceProvider;

        static Program()
        {
            _logger = LogManager.GetCurrentClassLogger();
            LogManager.Configuration = LoggingConfigurator.ConfigureDefault(Path.Combine(Path.GetTempPath(), "antivirusSetup.log"), 5);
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
            catch (Exception e)
            {
                SendFailedToAnalytics(e);
                _logger.Error(e, "Failed to execute");
                return -1;
            }
            finally
            {
                // This runs on the success, failure and exception paths, so buffered telemetry,
                // including anything from SendFailedToAnalytics, is flushed before Main returns.
                await EnsureAnalyticsSent();
            }
        }

        private static string[] ParseCommands(string[] args)
        {
            var commandLineArgumentsParser = _serviceProvider.GetService<ICommandLineArgumentsParser>()!;
            return commandLineArgumentsParser.ParseSetupProgramCommandArguments(args);
        }

        /// <summary>
        /// Example: for ["--install-antivirus-service", "--start-antivirus-service"], a failed
        /// install returns -1 and start is never executed; an empty array returns 0.
        /// </summary>
        private static async Task<int> ExecuteCommands(string[] commands)
        {
            var commandExecutor = _serviceProvider.GetService<ICommandExecutor>()!;

            foreach (var command in commands)
            {
                var result = await commandExecutor.Execute(command);
                if (result.IsFailed)
                {
                    _logger.Error($"Execution failed for command: {command}");
                    return -1;
                }
            }

            return 0;
        }

        private static async Task EnsureAnalyticsSent()
        {
            await _serviceProvider!.GetService<IAnalyticsLogger>()!.Flush();
        }

        private static void SendFailedToAnalytics(Exception exception)
        {
            _serviceProvider!.GetService<IAnalyticsLogger>()!.Error(exception);
        }

        private static void ValidateArguments(string[] args)
        {
            // An empty argument list throws here; Main catches the exception, reports it to
            // analytics and returns -1.
            if (args == null || args.Length == 0)
            {
                throw new ArgumentException("Missing arguments");
            }
        }

        private static void LogArguments(string[] args)
        {
            // Logging runs before validation, so a call with no arguments still logs "Args: "
            // before it fails.
            var strings = string.Join(", ", args);
            _logger.Info($"Args: {strings}");
        }
    }
}
