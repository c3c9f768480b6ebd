/*
 * Starts a given SDN feature for a location asynchronously with cancellation. StopSdnFeature takes
 * no arguments and stops the feature synchronously.
 */
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public interface ISdnFeatureRunner
{
    Task StartSdnFeature(ISdnFeature sdnFeature, Location location, CancellationToken cancellationToken);
    void StopSdnFeature();
}
