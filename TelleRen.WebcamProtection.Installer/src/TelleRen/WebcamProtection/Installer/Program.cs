/*
 * Entry point of the installer. It expects exactly two arguments, a command name and a driver INF
 * path. It picks the matching handler by name, ignoring case, and maps the handler's boolean
 * result to the exit code: 0 on success and -1 otherwise. The static constructor configures
 * logging and builds the handler table before Main runs. Argument and command errors are thrown,
 * then caught and logged by Main, which returns -1.
 */
using NLog;
using TelleRen.WebcamProtection.Installer.CommandHandlers;
using System;
using System.Collections.Generic;

namespace TelleRen.WebcamProtection.Installer
{
    internal class Program
    {
        private static readonly ILogger _logger;
        private static readonly Dictionary<string, CommandHandlerBase> _commandHandlers;

        static Program()
        {
            _logger = LogManager.GetCurrentClassLogger();

            Logging.Configure();

            // Keys match regardless of case, so "Install" and "INSTALL" both reach the install
            // handler.
            _commandHandlers = new Dictionary<string, CommandHandlerBase>(StringComparer.CurrentCultureIgnoreCase)
            {
                ["install"] = new InstallCommandHandler(),
                ["update"] = new UpdateCommandHandler(),
                ["uninstall"] = new UninstallCommandHandler()
            };
        }

        private static int Main(string[] args)
        {
            try
            {
                // This is logged before validation, so a bad argument list still shows up in the
                // log file.
                _logger.Info("Args: " + string.Join("; ", args));

                EnsureCorrectNumberOfArguments(args, expectedArgumentCount: 2);

                var command = args[0];

                var driverInfFilePath = args[1];

                var handler = FindCommandHandler(command);

                var success = handler.Execute(driverInfFilePath);

                return success ? 0 : -1;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to execute");
                return -1;
            }
        }

        private static CommandHandlerBase FindCommandHandler(string command)
        {
            if (!_commandHandlers.TryGetValue(command, out var handler))
            {
                throw new ArgumentException($"Invalid command '{command}'");
            }

            return handler;
        }

        private static void EnsureCorrectNumberOfArguments(in IReadOnlyCollection<string> args, in int expectedArgumentCount)
        {
            var receivedArgumentCount = args.Count;

            if (receivedArgumentCount != expectedArgumentCount)
            {
                throw new ArgumentException($"Expected to received {expectedArgumentCount} arguments but received {receivedArgumentCount}");
            }
        }
    }
}
