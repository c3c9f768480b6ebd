/*
 * Turns a command-line command name into a MediatR request, sends it through the injected ISender
 * and reports the outcome as a FluentResults Result. Execute calls ExecuteCore, which resolves the
 * name, dispatches the request and converts any thrown exception into a failed result; Execute
 * then logs success or failure to NLog. Exceptions are also reported to the analytics logger,
 * while an unknown name fails without an exception or an analytics entry.
 */
using Calvelix.Utilities.Windows.Analytics;
using FluentResults;
using MediatR;
using Calvelix.Vpn.Setup.Errors;
using Calvelix.Vpn.Setup.Exceptions;
using NLog;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Calvelix.Vpn.Setup.Commands
{
    public class CommandExecutor : ICommandExecutor
    {
        private readonly ISender _sender;
        private readonly IAnalyticsLogger _analyticsLogger;

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public CommandExecutor(
            ISender sender,
            IAnalyticsLogger analyticsLogger)
        {
            _sender = sender;
            _analyticsLogger = analyticsLogger;
        }

        /// <summary>
        /// Returns the same Result that LogResult reported, so the NLog line matches what the
        /// caller receives.
        /// </summary>
        public async Task<Result> Execute(string commandName)
        {
            var result = await ExecuteCore(commandName);

            LogResult(commandName, result);

            return result;
        }

        private async Task<Result> ExecuteCore(string commandName)
        {
            try
            {
                // Creating the request inside the try means an exception from a command
                // constructor also becomes a failed Result.
                var command = GetCommand(commandName);

                if (command is null)
                {
                    return Result.Fail($"Missing command {commandName}");
                }

                // Whatever the handler returns is discarded, so only a thrown exception makes the
                // command fail, and it surfaces here because the send is awaited.
                await _sender.Send(command);
                return Result.Ok();
            }
            catch (Exception exception)
            {
                _analyticsLogger.Error(exception);
                _logger.Error(exception);
                // For example, a CommandFailureException carrying a result code becomes a
                // CommandFailureError with that code, while an IOException becomes a plain Error
                // with its message.
                return Result.Fail(MapExceptionToError(exception));
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "--Install-openvpn" or a name with trailing
        /// spaces falls to the null arm, which ExecuteCore reports as a missing command. Each call
        /// builds a new request object.
        /// </summary>
        private static IRequest? GetCommand(string commandName)
        {
            return commandName switch
            {
                "preupdate" => new PreUpdateCommand(),
                "--install-vpn-service" => new InstallCalvelixServiceCommand(),
                "--start-vpn-service" => new StartCalvelixServiceCommand(),
                "--stop-bypasser" => new StopCalvelixBypasserCommand(),
                "--install-bypasser" => new InstallCalvelixBypasserCommand(),
                "--start-bypasser" => new StartCalvelixBypasserCommand(),
                "--uninstall-bypasser" => new UninstallCalvelixBypasserCommand(),
                "--install-openvpn" => new InstallOpenVpnCommand(),
                "--uninstall-openvpn" => new UninstallOpenVpnCommand(),
                "--uninstall-firewall" => new CalvelixFirewallUninstallCommand(),
                "--uninstall-vpn-services" => new UninstallVpnServicesCommand(),
                "--remove-app-folder" => new RemoveAppFolderCommand(),
                "--stop-web-content-blocker" => new StopWebContentBlockerCommand(),
                "--restore-network-adapters" => new RestoreNetworkAdaptersCommand(),
                _ => null,
            };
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

        private static IError MapExceptionToError(Exception exception)
        {
            return exception switch
            {
                CommandFailureException commandFailureException => new CommandFailureError(commandFailureException.ResultCode),
                _ => new Error(exception.Message),
            };
        }
    }
}
