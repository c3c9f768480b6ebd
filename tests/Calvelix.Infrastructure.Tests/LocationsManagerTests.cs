using Calvelix.Domain.Experiments;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.Locations;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

public class LocationsManagerTests
{
    [Fact]
    public async Task ConnectingToACountryPicksItsFastestCity()
    {
        // As LocationMetrics while connecting: a city is measured only when asked for the fastest city.
        var latencies = new Dictionary<string, long> { ["us-ny"] = 180, ["us-la"] = 20, ["us-mia"] = 90 };
        var metrics = Substitute.For<ILocationMetrics>();
        // Only calls whose last argument is true are stubbed. Any other call would get 0 for every
        // city, and the fastest pick would no longer follow these numbers.
        metrics.GetLatencyAsync(Arg.Any<string>(), Arg.Any<CancellationToken>(), true).Returns(call => latencies[call.Arg<string>()]);
        // The first two dependencies are null, so picking the fastest city must not use them.
        var manager = new LocationsManager(null!, null!, metrics, Substitute.For<IExperimentService>());
        var country = new GeneralLocation(City("United States", "us"), "United States",
            new List<Location> { City("New York", "us-ny"), City("Los Angeles", "us-la"), City("Miami", "us-mia") });

        var fastest = await manager.GetFastestGeneralLocation(country);

        // Of 180, 20 and 90 the lowest is 20. The returned location carries that measured latency.
        Assert.Equal(("Los Angeles", 20L), (fastest.Name, fastest.Latency));
    }

    private static Location City(string name, string connectionName) =>
        new(Guid.NewGuid(), name, connectionName, new List<string>(), "us", "United States", "", 10, false,
            new List<string>(), LocationType.Generic, false, "key", Guid.Empty);
}
