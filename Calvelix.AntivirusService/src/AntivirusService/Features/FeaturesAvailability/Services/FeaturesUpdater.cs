/*
 * Applies a batch of feature availability changes in three steps. First, the incoming models are
 * mapped to persistence features and saved. Next, the webcam protection state is read back from
 * storage and published. Last, a general availability-updated event is raised. Because the webcam
 * state is read back after the save, its event reflects what was stored rather than only what was
 * in the batch. It is also published on every call, even when the batch did not mention webcam
 * protection.
 */
using System.Linq;
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.FeaturesAvailability;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Events;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.FeaturesAvailability.Services;

public class FeaturesUpdater : IFeaturesUpdater
{
    private readonly IFeatureAvailabilityService _featureAvailabilityService;
    private readonly IFeatureRepository _featureRepository;
    private readonly IEventAggregator _eventAggregator;

    public FeaturesUpdater(
        IFeatureAvailabilityService featureAvailabilityService,
        IFeatureRepository featureRepository,
        IEventAggregator eventAggregator)
    {
        _featureAvailabilityService = featureAvailabilityService;
        _featureRepository = featureRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task UpdateFeatures(FeatureUpdateModel[] featureUpdates)
    {
        var features = featureUpdates.Select(MapToFeature).ToArray();
        await _featureRepository.UpdateFeatures(features);

        // This must come after the save, because the lookup reads from the repository.
        await HandleWebcamProtectionFeature();

        // This event is raised only after both the save and the webcam event have completed.
        await _eventAggregator.PublishAsync(new AntivirusFeatureAvailabilityUpdated());
    }

    private async Task HandleWebcamProtectionFeature()
    {
        bool isEnabled = await _featureAvailabilityService.IsFeatureEnabled("feature_webcam_protection");
        await _eventAggregator.PublishAsync(new WebcamProtectionFeatureStatusChanged(isEnabled));
    }

    private static Feature MapToFeature(FeatureUpdateModel featureUpdate)
    {
        return new Feature
        {
            Name = featureUpdate.Name,
            IsEnabled = featureUpdate.IsEnabled
        };
    }
}
