/*
 * Contract that takes a batch of feature updates in one asynchronous call.
 */
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;

namespace Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs;

public interface IFeatureHubServer {
    Task UpdateFeatures(FeatureUpdateModel[] featureUpdates);
}
