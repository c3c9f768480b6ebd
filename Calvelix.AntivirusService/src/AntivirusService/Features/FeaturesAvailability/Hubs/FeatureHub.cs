/*
 * Implements the feature hub server contract by forwarding an array of feature updates to the
 * features updater, where saving and event publishing take place.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;

namespace Calvelix.AntivirusService.Features.FeaturesAvailability.Hubs;

public class FeatureHub : IFeatureHubServer
{
    private readonly IFeaturesUpdater _featuresUpdater;

    public FeatureHub(IFeaturesUpdater featuresUpdater)
    {
        _featuresUpdater = featuresUpdater;
    }

    /// <summary>
    /// No checks are made on the array here.
    /// </summary>
    public Task UpdateFeatures(FeatureUpdateModel[] featureUpdates)
    {
        return _featuresUpdater.UpdateFeatures(featureUpdates);
    }
}
