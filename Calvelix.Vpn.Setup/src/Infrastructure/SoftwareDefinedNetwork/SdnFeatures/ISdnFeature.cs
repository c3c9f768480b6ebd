/*
 * Declares one SDN feature: a cancellable async enabled check and turn-on for a Location, and a
 * synchronous availability test on an optional Location.
 */
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

public interface ISdnFeature
{
    Task<bool> IsEnabled(Location location, CancellationToken cancellationToken);
    Task TurnOn(Location location, CancellationToken cancellationToken);
    bool IsFeatureAvailableInLocation(Option<Location> location);
}
