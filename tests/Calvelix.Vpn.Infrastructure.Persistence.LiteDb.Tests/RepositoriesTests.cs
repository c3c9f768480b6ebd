using System.Net;
using Calvelix.Utilities.FileSystem;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;
using LiteDB;
using Xunit;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Tests;

public class RepositoriesTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own folder; Dispose deletes it.
    /// </summary>
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    private string _path => Path.Combine(_directory, "test.db");

    public void Dispose() => Directory.Delete(_directory, recursive: true);

    [Fact]
    public async Task Factory_EncryptsAPlainDatabaseAndKeepsItsData()
    {
        // Written unencrypted; the using block closes the file before the factory opens it.
        using (var plain = new LiteDatabase($"Filename={_path};Connection=direct"))
        {
            await new KillSwitchRepository(plain).UpdateKillSwitchSettings(s => s with { IsKillSwitchEnabled = true });
        }

        // The factory opens the plain file with a password; the kill switch setting must survive.
        var options = new PersistenceOptions { DbFilePath = _path, DbPassword = "secret", ConnectionCreationRetryCount = 1 };
        using (var repository = new KillSwitchRepository(new DatabaseFactory(new FileSystemService()).CreateDirect(options)))
        {
            Assert.True((await repository.GetKillSwitchSettings()).IsKillSwitchEnabled);
        }

        // Afterwards the file needs the password: opening without it throws LiteException.
        Assert.ThrowsAny<LiteException>(() =>
        {
            using var withoutPassword = new LiteDatabase($"Filename={_path};Connection=direct");
            return withoutPassword.GetCollectionNames().ToList();
        });
    }

    [Fact]
    public async Task NetworkAdapterConfigurations_AreReplacedByAdapterIdAndCleanedById()
    {
        using var repository = new NetworkAdapterConfigurationRepository(new LiteDatabase(_path));
        var wifi = Adapter("Wi-Fi", 71);
        var ethernet = Adapter("Ethernet", 6);

        await repository.SaveNetworkAdapterConfigurations([wifi, ethernet]);
        // Saving only Wi-Fi keeps Ethernet and replaces the Wi-Fi record by id instead of adding a
        // second.
        await repository.SaveNetworkAdapterConfigurations([wifi with { PreferredDnsIpAddressIpv4 = IPAddress.Parse("127.0.0.2") }]);

        // 71 is Wi-Fi's type from above, so only that record matches.
        var storedWifi = Assert.Single(await repository.GetNetworkAdapterConfigurationsByType(71));
        Assert.Equal(IPAddress.Parse("127.0.0.2"), storedWifi.PreferredDnsIpAddressIpv4);
        Assert.Null(storedWifi.AlternativeDnsIpAddressIpv4);

        // Takes adapter ids and removes only those records.
        await repository.CleanNetworkAdapterConfigurations([wifi.NetworkAdapterId]);
        Assert.Equal("Ethernet", Assert.Single(await repository.GetNetworkAdapterConfigurations()).NetworkAdapterName);
    }

    [Fact]
    public async Task UpdateExperiments_ReplacesTheWholeSet()
    {
        using var repository = new ExperimentRepository(new LiteDatabase(_path));

        await repository.UpdateExperiments([Experiment("a", "A"), Experiment("b", "A")]);
        // "a" is absent from the new set, so it is removed, not kept.
        await repository.UpdateExperiments([Experiment("b", "B")]);

        Assert.Null(await repository.GetExperiment("a"));
        Assert.Equal("B", (await repository.GetExperiment("b")).Variant);
    }

    /// <summary>
    /// A new Guid each time, so records never share an id.
    /// </summary>
    private static NetworkAdapterConfigurationData Adapter(string name, int type) => new()
    {
        NetworkAdapterId = Guid.NewGuid(),
        NetworkAdapterName = name,
        NetworkAdapterType = type,
        PreferredDnsIpAddressIpv4 = IPAddress.Loopback,
        AlternativeDnsIpAddressIpv4 = null,
        DnsAddressesFromDhcp = [IPAddress.Loopback],
        ProfilesConfigurations = [],
    };

    private static Experiment Experiment(string name, string variant) => new() { Name = name, Variant = variant, Config = "{}" };
}
