/*
 * Turns a single command-line word into a WscCommand and delivers it locally, either by starting
 * the controller executable or by calling a SignalR hub. Do logs the arguments, GetCommand
 * validates and maps them, and SendCommandAsync chooses the delivery path. Any exception along the
 * way is logged rather than rethrown.
 */
using NLog;
using TelleRen.Remediation;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.Options;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

sealed class Program
{
    internal static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    internal static readonly string HubName = $"http://localhost:{NamedPipeConstants.ServiceHubPort}/signalr";

    /// <summary>
    /// Lookup ignores case, so "Renew" and "RENEW" both map to WscCommand.Renew; an unknown word
    /// throws KeyNotFoundException in GetCommand.
    /// </summary>
    internal static readonly IDictionary<string, WscCommand> CommandMap =
        new Dictionary<string, WscCommand>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "enable", WscCommand.Enable },
            { "disable", WscCommand.Disable },
            { "update", WscCommand.Update },
            { "renew", WscCommand.Renew },
            { "launch", WscCommand.Launch }
        };

    /// <summary>
    /// Runs logging setup once, when the type is first used and before Main does any work.
    /// </summary>
    static Program()
    {
        ServiceSetup.ConfigureLogging();
    }

    static void Main(string[] args) => Do(args).GetAwaiter().GetResult();

    static async Task Do(string[] args)
    {
        try
        {
            string arguments = $"Arguments: {String.Join(", ", args)}";
            Logger.Info(arguments);

            WscCommand command = Program.GetCommand(args);
            await SendCommandAsync(command);
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
        }
    }

    internal static async Task SendCommandAsync(WscCommand command)
    {
        // Launch and Renew start the controller when no ".wscgui" process exists, passing -renew
        // or -launch and skipping the hub call. Every other command, and these two while that
        // process runs, goes through the hub.
        if (command == WscCommand.Launch || command == WscCommand.Renew)
        {
            if (!ServiceSetup.IsServiceRunning())
            {
                new Process { StartInfo = { FileName = ServiceSetup.GetServicePath(), Arguments = Program.ToCommandName(command) } }.Start();
                return;
            }
        }

        var connOptions = new ConnectionOptions(HubName);
        var connAuthOptions = new NamedPipeAuthenticationOptions("Antivirus.remediation.signalr.ahIm9Kai4aic1Koob6Awi5zoh0kee2It", 5000);
        var connection = new ServiceHubConnection(connOptions, connAuthOptions, new ClientConnectionAuthenticator());
        var proxy = connection.CreateProxy("DiagnosticHub");
        await connection.StartAsync();
        // The hub method name is the enum member's name, so WscCommand.Renew invokes "Renew".
        await proxy.Invoke(command.ToString());
    }

    /// <summary>
    /// Validate which commands it needs to execute
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    internal static WscCommand GetCommand(string[] args)
    {
        ValidateArguments(args);
        // Validation guarantees a COMMAND marker, and Single then requires exactly one other
        // argument. For example, ["command", "renew"] yields "renew", while ["command"] alone or
        // two extra words throws InvalidOperationException.
        string arg = args.Where(f => f.ToUpper() != "COMMAND").Single();
        return Program.CommandMap[arg];
    }

    internal static void ValidateArguments(string[] args)
    {
        if (args.Length == 0)
            throw new ArgumentException("Too many or too little arguments. Should be 1.");

        if (args.All(g => g.ToUpper() != "COMMAND"))
            throw new ArgumentException("Argument is invalid.");
    }

    internal static string ToCommandName(WscCommand command)
    {
        if (command == WscCommand.Renew)
            return "-renew";

        if (command == WscCommand.Launch)
            return "-launch";

        return "";
    }
}
