/*
 * Reports whether a named feature is enabled by reading it from the feature repository, and treats
 * a feature that is not found as disabled. IsFeatureDisabled is the negation of IsFeatureEnabled,
 * so both depend on the same repository lookup.
 */
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.FeaturesAvailability;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Events;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.FeaturesAvailability.Services;

public class FeatureAvailabilityService : IFeatureAvailabilityService
{
    private readonly IFeatureRepository _featureRepository;

    public FeatureAvailabilityService(IFeatureRepository featureRepository)
    {
        _featureRepository = featureRepository;
    }

    public async Task<bool> IsFeatureDisabled(string featureName)
    {
        bool isFeatureEnabled = await IsFeatureEnabled(featureName);
        return !isFeatureEnabled;
    }

    public async Task<bool> IsFeatureEnabled(string featureName)
    {
        var feature = await _featureRepository.GetFeature(featureName);
        // If GetFeature returns null, for example for an unknown name, the result is false rather
        // than an exception.
        return feature?.IsEnabled ?? false;
    }
}
