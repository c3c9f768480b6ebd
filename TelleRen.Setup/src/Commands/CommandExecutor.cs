/*
 * Maps a command-line switch to a MediatR request, sends it, and turns the outcome into a
 * FluentResults Result. Execute runs ExecuteCore and then logs whether the command succeeded.
 * ExecuteCore catches any exception thrown by the lookup or the handler, reports it to both the
 * analytics logger and NLog, and returns a failed result carrying the exception message. Callers
 * therefore always get a Result back instead of an exception. An unknown name fails without
 * sending anything.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Utilities.Windows.Analytics;

namespace TelleRen.Setup.Commands
{
    public class CommandExecutor : ICommandExecutor
    {
        private readonly ISender _sender;
        private readonly IAnalyticsLogger _analyticsLogger;

        public CommandExecutor(ISender sender, IAnalyticsLogger analyticsLogger)
        {
            _sender = sender;
            _analyticsLogger = analyticsLogger;
        }

        public async Task<Result> Execute(string commandName)
        {
            var result = await ExecuteCore(commandName);
            // Logging happens after ExecuteCore returns, so the unknown-command path and the
            // exception path are both recorded as failures.
            LogResult(commandName, result);
            return result;
        }

        private async Task<Result> ExecuteCore(string commandName)
        {
            try
            {
                var command = GetCommand(commandName);
                if (command is null)
                {
                    return Result.Fail($"Missing command {commandName}");
                }

                // Awaiting Send means an exception thrown by the handler is caught below and
                // turned into a failed result.
                await _sender.Send(command);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _analyticsLogger.Error(ex);
                _logger.Error(ex);
                return Result.Fail(ex.Message);
            }
        }

        private static void LogResult(string commandName, Result result)
        {
            if (result.IsSuccess)
            {
                _logger.Info($"Command {commandName} executed succesfully");
            }
            else
            {
                _logger.Error($"Command {commandName} failed.");
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive: for example, "--Install-Antivirus-Service" falls
        /// to the default arm, and ExecuteCore turns the resulting null into "Missing command".
        /// </summary>
        private static IRequest? GetCommand(string commandName) => commandName switch
        {
            "--install-antivirus-service" => new InstallAntivirusServiceCommand(),
            "--start-antivirus-service" => new StartAntivirusServiceCommand(),
            "--uninstall-antivirus-service" => new UninstallAntivirusServiceCommand(),
            "--stop-antivirus-service" => new StopAntivirusServiceCommand(),
            "--install-webcam-protection" => new InstallWebcamProtectionCommand(),
            "--uninstall-webcam-protection" => new UninstallWebcamProtectionCommand(),
            "--update-webcam-protection" => new UpdateWebcamProtectionCommand(),
            _ => null,
        };

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    }
}
