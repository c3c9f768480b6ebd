/*
 * Describes one SDN feature. It checks whether the feature is enabled, turns it on for a location,
 * reports availability for an optional location and names its SDN unit.
 */
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

public interface ISdnFeature
{
    Task<bool> IsEnabled(Location location, CancellationToken cancellationToken);
    Task TurnOn(Location location, CancellationToken cancellationToken);
    bool IsFeatureAvailableInLocation(Option<Location> location);
    string GetSdnUnit(Location location);
}
