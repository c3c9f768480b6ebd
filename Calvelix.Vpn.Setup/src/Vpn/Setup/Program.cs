/*
 * The setup program's entry point. It logs and validates the raw arguments, lets the command-line
 * parser turn them into command names, and runs those commands one after another through the
 * command executor. The numeric result becomes the process exit code. Success gives 0. A failed
 * command gives the ResultCode of its first error when that is a CommandFailureError, and -1
 * otherwise. Any exception also gives -1 and is reported to analytics. Analytics are flushed on
 * every path before Main returns.
 */
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Parsing;
using Calvelix.Vpn.Setup.Commands;
using Calvelix.Vpn.Setup.Configuration;
using Calvelix.Vpn.Setup.Errors;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Vpn.Setup
{
    internal class Program
    {
        private static readonly ILogger _logger;
        private static readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// The static constructor runs before Main. It sets up the log file vpnSetup.log in the
        /// temp folder and builds the service provider that every other method here resolves its
        /// services from.
        /// </summary>
        static Program()
        {
            _logger = LogManager.GetCurrentClassLogger();
            LogManager.Configuration = LoggingConfigurator.ConfigureDefault(Path.Combine(Path.GetTempPath(), "vpnSetup.log"), 5);
            _serviceProvider = ContainerConfig.BuildServiceProvider();
        }

        public static async Task<int> Main(string[] args)
        {
            try
            {
                // Logging happens before validation, so an empty argument list is still recorded
                // before the ArgumentException.
                LogArguments(args);
                ValidateArguments(args);
                // A thrown exception, including one from ParseCommands, goes to the catch below. A
                // command failure reported through a Result does not; it becomes its exit code
                // inside ExecuteCommands.
                return await ExecuteCommands(ParseCommands(args));
            }
            catch (Exception e)
            {
                // Reported to analytics before the local log. The report is only queued here and
                // is sent by the flush in finally.
                SendFailedToAnalytics(e);
                _logger.Error(e, "Failed to execute");
                return -1;
            }
            finally
            {
                // Runs on success, on failure and on exception, so queued analytics events are
                // flushed before the process exits.
                await EnsureAnalyticsSent();
            }
        }

        private static string[] ParseCommands(string[] args)
        {
            ICommandLineArgumentsParser parser = _serviceProvider.GetService<ICommandLineArgumentsParser>();
            return parser.ParseSetupProgramCommandArguments(args);
        }

        private static async Task<int> ExecuteCommands(string[] commands)
        {
            ICommandExecutor commandExecutor = _serviceProvider.GetService<ICommandExecutor>();
            // Commands run strictly in order, and the first failure stops the loop, so no later
            // command runs.
            foreach (var command in commands)
            {
                Result result = await commandExecutor.Execute(command);
                if (result.IsFailed)
                {
                    _logger.Error("Execution failed for command: " + command);
                    // Only the first error decides the exit code; the rest are dropped.
                    return MapErrorToCode(result.Errors.FirstOrDefault());
                }
            }
            // Reached only when every command succeeded, including the case where the parser
            // returned no commands.
            return 0;
        }

        private static async Task EnsureAnalyticsSent()
        {
            IAnalyticsLogger analyticsLogger = _serviceProvider.GetService<IAnalyticsLogger>();
            await analyticsLogger.Flush();
        }

        private static void SendFailedToAnalytics(Exception exception)
        {
            IAnalyticsLogger analyticsLogger = _serviceProvider.GetService<IAnalyticsLogger>();
            analyticsLogger.Error(exception);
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
            string jointArguments = string.Join(", ", args);
            _logger.Info("Args: " + jointArguments);
        }

        private static int MapErrorToCode(IError error)
        {
            // A null error from FirstOrDefault is not a CommandFailureError, so it also maps to
            // -1.
            return error is CommandFailureError commandFailureError
                ? commandFailureError.ResultCode
                : -1;
        }
    }
}
