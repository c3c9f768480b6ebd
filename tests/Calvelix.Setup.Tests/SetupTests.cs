using System.Runtime.CompilerServices;
using Calvelix.Setup.Commands;
using Calvelix.Setup.Configuration;
using Calvelix.Setup.Options;
using Calvelix.Utilities.Windows.DeepLinks.Registration;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Calvelix.Setup.Tests;

public class SetupTests
{
    [Fact]
    public async Task Main_rejects_missing_commands_and_stops_at_the_first_failing_one()
    {
        var memory = CaptureLogs();

        // Both an empty argument list and a property argument without a commands argument fail
        // with -1.
        Assert.Equal(-1, await Program.Main(Array.Empty<string>()));
        Assert.Equal(-1, await Program.Main(new[] { "property:channel-beta" }));

        // This drops the logs of the runs above, so the asserts below see only the bogus run.
        memory.Logs.Clear();
        Assert.Equal(-1, await Program.Main(new[] { "commands:--bogus --register-deep-link-protocol" }));
        Assert.Contains("Execution failed for command: --bogus", memory.Logs);
        // The valid command after the failing one must not run, because execution stops at the
        // first failure.
        Assert.DoesNotContain("Registering deep link protocol", memory.Logs);
    }

    [Fact]
    public async Task Verbs_reach_the_registrator_with_the_settings_protocol_name_and_its_failure_fails_the_command()
    {
        // The options come from the program's own container and embedded settings.
        var options = ContainerConfig.BuildServiceProvider().GetRequiredService<DeepLinkProtocolOptions>();
        Assert.Equal("calvelix", options.AppName);
        Assert.EndsWith("Calvelix.exe", options.AppPath);

        var registrator = new RecordingRegistrator();
        var executor = CreateExecutor(options, registrator);

        Assert.True((await executor.Execute("--register-deep-link-protocol")).IsSuccess);
        Assert.True((await executor.Execute("--unregister-deep-link-protocol")).IsSuccess);
        // Unregister gets only the app name, with no path.
        Assert.Equal(new[] { $"register calvelix {options.AppPath}", "unregister calvelix" }, registrator.Calls);

        // The thrown exception's message must come back as the command's single error instead of
        // escaping Execute.
        registrator.Failure = new UnauthorizedAccessException("Access denied");
        var failed = await executor.Execute("--register-deep-link-protocol");
        Assert.Equal("Access denied", Assert.Single(failed.Errors).Message);
        // Command names match case-sensitively, so a differently cased verb is reported as
        // missing.
        Assert.Equal("Missing command --Register-Deep-Link-Protocol",
            Assert.Single((await executor.Execute("--Register-Deep-Link-Protocol")).Errors).Message);
    }

    private static ICommandExecutor CreateExecutor(DeepLinkProtocolOptions options, IDeepLinksRegistrator registrator)
    {
        // This is a container like the program's, but the recording registrator replaces the real
        // one for the MediatR handlers found in the setup assembly.
        return new ServiceCollection()
            .AddSingleton(options)
            .AddSingleton(registrator)
            .AddTransient<ICommandExecutor, CommandExecutor>()
            .AddMediatR(config => config.RegisterServicesFromAssembly(typeof(ContainerConfig).Assembly))
            .BuildServiceProvider()
            .GetRequiredService<ICommandExecutor>();
    }

    private static MemoryTarget CaptureLogs()
    {
        // This forces Program's static constructor to run now, so any logging setup it does
        // happens before the capture configuration below, not after it.
        RuntimeHelpers.RunClassConstructor(typeof(Program).TypeHandle);
        var memory = new MemoryTarget { Layout = "${message}" };
        var config = new LoggingConfiguration();
        // Every logger at every level goes to memory. The ${message} layout keeps each entry equal
        // to the bare message text the asserts compare.
        config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, memory));
        LogManager.Configuration = config;
        return memory;
    }

    private sealed class RecordingRegistrator : IDeepLinksRegistrator
    {
        public List<string> Calls { get; } = new();

        public Exception? Failure { get; set; }

        public void Register(string appName, string appPath)
        {
            if (Failure != null) throw Failure;
            Calls.Add($"register {appName} {appPath}");
        }

        public void Unregister(string appName) => Calls.Add($"unregister {appName}");
    }
}
