using Calvelix.Domain.CustomLocation;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.CustomLocation;
using Calvelix.Infrastructure.CustomLocation.Repository;
using DomainCustomLocation = Calvelix.Domain.Locations.CustomLocation;

namespace Calvelix.Infrastructure.Tests;

public class CustomLocationImportTests : IDisposable
{
    private const string Config = """
        [Interface]
        PrivateKey = cGVyc29uYWwta2V5
        Address = 10.8.0.2/32
        DNS = 10.8.0.1 # resolver in the tunnel

        [Peer]
        PublicKey = c2VydmVyLWtleQ==
        AllowedIPs = 0.0.0.0/0
        Endpoint = vpn.example.test:51820
        """;

    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly InMemoryCustomLocationStorage _storage = new();
    private readonly CustomLocationRepository _repository;
    private readonly CustomLocationImporter _importer;

    public CustomLocationImportTests()
    {
        _repository = new CustomLocationRepository(_storage);
        _importer = new CustomLocationImporter(_repository);
    }

    [Fact]
    public async Task ImportedConfigurationIsStoredAndAnnouncedAsALocationNamedAfterTheFile()
    {
        var path = WriteConfig("office.conf", Config);
        List<DomainCustomLocation>? announced = null;
        // Only the latest LocationsChanged payload is kept. The assertion therefore sees the full
        // list after both imports.
        _repository.LocationsChanged += (_, locations) => announced = locations;

        var first = await _importer.ImportConfig(path);
        // A second import of the same file is not refused. It is stored next to the first with
        // NameIndex 1 and is announced as "office (1)".
        var second = await _importer.ImportConfig(path);

        Assert.True(first.IsSuccess);
        Assert.Equal(("office", 0, "10.8.0.2/32", "cGVyc29uYWwta2V5", "10.8.0.1", "c2VydmVyLWtleQ==", "0.0.0.0/0", "vpn.example.test:51820", "vpn.example.test"),
            (first.Value.Name, first.Value.NameIndex, first.Value.Address, first.Value.PrivateKey, first.Value.Dns,
                first.Value.PublicKey, first.Value.AllowedIps, first.Value.Endpoint, first.Value.ServerAddress));
        Assert.Equal(1, second.Value.NameIndex);
        Assert.Equal(new[] { "office", "office (1)" }, announced!.Select(l => l.Name));
        Assert.All(announced!, l => Assert.Equal("vpn.example.test", l.ConnectionName));
    }

    [Fact]
    public async Task ConfigurationWithoutEndpointIsRefusedAndNothingIsStored()
    {
        // Removing the Endpoint line leaves an empty line in its place. The import must fail as a
        // result, and nothing may be saved before it fails.
        var path = WriteConfig("broken.conf", Config.Replace("Endpoint = vpn.example.test:51820", string.Empty));

        var result = await _importer.ImportConfig(path);

        Assert.True(result.IsFailed);
        Assert.Empty(await _storage.GetCustomLocations());
    }

    public void Dispose() => Directory.Delete(_folder, recursive: true);

    private string WriteConfig(string name, string text)
    {
        var path = Path.Combine(_folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// GetCustomLocations returns a copy, so callers cannot change the stored list.
    /// GetCustomLocation throws when the id is absent or appears twice.
    /// </summary>
    private sealed class InMemoryCustomLocationStorage : ICustomLocationStorage
    {
        private readonly List<CustomLocationMetadata> _locations = new();

        public Task<List<CustomLocationMetadata>> GetCustomLocations() => Task.FromResult(_locations.ToList());

        public Task DeleteCustomLocation(Guid id)
        {
            _locations.RemoveAll(l => l.Id == id);
            return Task.CompletedTask;
        }

        public Task SaveCustomLocation(CustomLocationMetadata locationMetadata)
        {
            _locations.Add(locationMetadata);
            return Task.CompletedTask;
        }

        public Task<CustomLocationMetadata> GetCustomLocation(Guid id) => Task.FromResult(_locations.Single(l => l.Id == id));
    }
}
