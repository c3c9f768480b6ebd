using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;
using Calvelix.Utilities.Functional;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

public class SdnFeatureTests
{
    [Fact]
    public void MultiHopLocationWithoutTransitHasNoMultiHopFeature()
    {
        var feature = new MultiHopFeature(Substitute.For<IIdacServiceClient>(), Substitute.For<IExitLocationStateObserver>());
        // The type is MultiHop, but no transit is given. That alone must not make the feature
        // available.
        var exit = new Location(Guid.NewGuid(), "Frankfurt", "de-fra.example", new List<string>(), "de", "Germany", "", 10, false,
            new List<string>(), LocationType.MultiHop, false, "key", Guid.Empty);

        Assert.False(feature.IsFeatureAvailableInLocation(Option<Location>.Some(exit)));
    }
}
