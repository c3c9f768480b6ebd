using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.Locations;
using Newtonsoft.Json;
using ApiLocation = Calvelix.API.Models.Location;

namespace Calvelix.Infrastructure.Tests;

public class LocationsCacheTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    [Fact]
    public void EachLocationTypeIsCachedInItsOwnFileAndAMissingFileReadsAsEmpty()
    {
        // There is one file per location type. Storing MultiHop locations creates the second file,
        // double.json.
        var cache = new JsonToFileLocationsCache(JsonSerializer.CreateDefault(), File("general.json"),
            File("double.json"), File("static.json"), File("obfuscated.json"));
        var general = new ApiLocation { Id = Guid.NewGuid(), Name = "Zurich", ConnectionName = "ch1" };
        var multiHop = new ApiLocation { Id = Guid.NewGuid(), Name = "Zurich - Oslo", ConnectionName = "ch-no" };

        // This read happens before any file exists, so a missing file must read as an empty list
        // rather than fail.
        Assert.Empty(cache.Retrieve(LocationType.Static));
        // Store and Retrieve without a type both use the general file.
        cache.Store(new List<ApiLocation> { general });
        cache.Store(new List<ApiLocation> { multiHop }, LocationType.MultiHop);

        Assert.Equal(general.Id, Assert.Single(cache.Retrieve()).Id);
        Assert.Equal("Zurich - Oslo", Assert.Single(cache.Retrieve(LocationType.MultiHop)).Name);
        Assert.True(global::System.IO.File.Exists(File("double.json")));
    }

    public void Dispose() => Directory.Delete(_folder, recursive: true);

    private string File(string name) => Path.Combine(_folder, name);
}
