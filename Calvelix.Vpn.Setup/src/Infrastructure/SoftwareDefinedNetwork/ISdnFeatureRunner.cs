/*
 * Declares starting an ISdnFeature for a Location under a cancellation token, and a synchronous
 * stop.
 */
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public interface ISdnFeatureRunner
{
    Task StartSdnFeature(ISdnFeature sdnFeature, Location location, CancellationToken cancellationToken);

    void StopSdnFeature();
}
