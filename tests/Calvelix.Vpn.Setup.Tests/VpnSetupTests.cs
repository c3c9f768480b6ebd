using System.Net;
using System.Runtime.CompilerServices;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;
using Calvelix.Vpn.Setup.Commands;
using Calvelix.Vpn.Setup.Commands.Handlers;
using Calvelix.Vpn.Setup.Configuration;
using Calvelix.Vpn.Setup.Errors;
using Calvelix.Vpn.Setup.Options;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Calvelix.Vpn.Setup.Tests;

public class VpnSetupTests
{
    /// <summary>
    /// 0 only when every command runs; no arguments, properties alone, a verb in another case and
    /// the last verb all give -1.
    /// </summary>
    [Theory]
    [InlineData(0, new[] { "commands:\"--remove-app-folder --uninstall-firewall\"", "property:channel-beta", "arg:Silent-true" })]
    [InlineData(-1, new string[0])]
    [InlineData(-1, new[] { "property:channel-beta" })]
    [InlineData(-1, new[] { "--Remove-App-Folder" })]
    [InlineData(-1, new[] { "--install-vpn-service" })]
    public async Task Main_returns_zero_only_when_every_command_succeeds(int expected, string[] args)
    {
        Assert.Equal(expected, await Program.Main(args));
    }

    [Fact]
    public async Task Main_stops_at_the_first_failing_command_and_returns_its_sc_result_code()
    {
        // Set up before Main runs, so its messages land in memory.
        var memory = CaptureLogs();

        // sc.exe is missing here, so the service controller returns a failure code of its own.
        int code = await Program.Main(new[] { "--remove-app-folder", "commands:--start-vpn-service --bogus", "--remove-app-folder" });

        // Neither 0 nor -1: the sc result code comes through unchanged.
        Assert.NotEqual(0, code);
        Assert.NotEqual(-1, code);
        Assert.Contains("Execution failed for command: --start-vpn-service", memory.Logs);
        // --bogus follows the failure, so it never runs.
        Assert.DoesNotContain("Command --bogus failed.", memory.Logs);
        // Exactly one entry: the third argument, after the failure, never runs.
        Assert.Single(memory.Logs, "Command --remove-app-folder executed succesfully");
    }

    [Fact]
    public async Task Executor_keeps_the_sc_result_code_and_reports_other_failures_by_message()
    {
        // The app's own container, so the handlers are the real ones.
        var executor = ContainerConfig.BuildServiceProvider().GetRequiredService<ICommandExecutor>();

        var scFailure = await executor.Execute("--start-bypasser");
        // sc failures keep their result code in CommandFailureError.
        Assert.NotEqual(0, Assert.IsType<CommandFailureError>(Assert.Single(scFailure.Errors)).ResultCode);

        var installFailure = await executor.Execute("--install-bypasser");
        // Other failures carry a message only.
        Assert.Equal("Installation of SharkDivert failed", Assert.Single(installFailure.Errors).Message);

        // An unknown verb gives an error result, not an exception.
        Assert.Equal("Missing command preUpdate", Assert.Single((await executor.Execute("preUpdate")).Errors).Message);
    }

    [Fact]
    public async Task Install_openvpn_quotes_the_tapctl_path_for_powershell()
    {
        // Spaces and parentheses in the path: the single quotes keep PowerShell from splitting it,
        // and & runs it.
        const string path = @"C:\Program Files (x86)\Calvelix\Resources\x32\tapctl.exe";
        var handler = new InstallOpenVpnCommandHandler(new ProcessHelper(), new VpnServiceInstallationOptions { TapCtlExePath = path });

        // powershell.exe is missing here, so the handler fails with the command line it built.
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => handler.Handle(new InstallOpenVpnCommand(), CancellationToken.None));
        // The message must start with the quoted path and the create verb.
        Assert.StartsWith($"Command powershell.exe & '{path}' create ", error.Message);
    }

    [Fact]
    public async Task Restore_network_adapters_removes_only_the_restored_adapters_from_the_database()
    {
        var directory = Directory.CreateTempSubdirectory().FullName;
        var options = new PersistenceOptions
        {
            DbFilePath = Path.Combine(directory, "networkAdapterConfigurations.dat"),
            DbPassword = "test",
            ConnectionCreationRetryCount = 3,
        };
        var factory = new DatabaseFactory(new FileSystemService());
        // Shared connection; disposed in finally before the folder is deleted.
        var repository = new NetworkAdapterConfigurationRepository(factory.CreateShared(options));
        try
        {
            var wifi = Adapter("Wi-Fi");
            var ethernet = Adapter("Ethernet");
            await repository.SaveNetworkAdapterConfigurations([wifi, ethernet]);
            // Only Wi-Fi reports a successful restore.
            var restorer = new RestoringOnly(wifi.NetworkAdapterId);

            await new RestoreNetworkAdaptersCommandHandler(repository, restorer)
                .Handle(new RestoreNetworkAdaptersCommand(), CancellationToken.None);

            // Both adapters are tried; Order() makes the check independent of their order.
            Assert.Equal(new[] { "Ethernet", "Wi-Fi" }, restorer.Tried.Select(a => a.NetworkAdapterName).Order());
            // Profile name servers reach the restorer as stored.
            Assert.Equal(IPAddress.Parse("127.0.0.53"), restorer.Tried.Single(a => a.NetworkAdapterName == "Wi-Fi").ProfilesConfigurations.Single().NameServers.Single());
            // Only the restored Wi-Fi record goes; the failed Ethernet one stays for a later run.
            Assert.Equal("Ethernet", Assert.Single(await repository.GetNetworkAdapterConfigurations()).NetworkAdapterName);
        }
        finally
        {
            repository.Dispose();
            Directory.Delete(directory, recursive: true);
        }
    }

    private static NetworkAdapterConfigurationData Adapter(string name) => new()
    {
        NetworkAdapterId = Guid.NewGuid(),
        NetworkAdapterName = name,
        NetworkAdapterType = 0,
        PreferredDnsIpAddressIpv4 = IPAddress.Parse("127.0.0.1"),
        AlternativeDnsIpAddressIpv4 = IPAddress.Parse("127.0.0.2"),
        DnsAddressesFromDhcp = [],
        ProfilesConfigurations = [new() { ProfileId = "profile", NameServers = [IPAddress.Parse("127.0.0.53")] }],
    };

    private static MemoryTarget CaptureLogs()
    {
        // Runs Program's static constructor first, so nothing it sets up later can replace the
        // capture configuration.
        RuntimeHelpers.RunClassConstructor(typeof(Program).TypeHandle);
        var memory = new MemoryTarget { Layout = "${message}" };
        var config = new LoggingConfiguration();
        // Every logger, Trace and above, goes to memory.
        config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, memory));
        LogManager.Configuration = config;
        return memory;
    }

    /// <summary>
    /// Records each adapter it is given and reports success only for the one with the given id.
    /// </summary>
    private sealed class RestoringOnly(Guid restorableId) : INetworkAdapterRestorer
    {
        public List<NetworkAdapterConfiguration> Tried { get; } = new();

        public bool TryRestoreNetworkAdapter(NetworkAdapterConfiguration? networkAdaptersToRestore, CancellationToken token)
        {
            Tried.Add(networkAdaptersToRestore!);
            return networkAdaptersToRestore!.NetworkAdapterId == restorableId;
        }
    }
}
