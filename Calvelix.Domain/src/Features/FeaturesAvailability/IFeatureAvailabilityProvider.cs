/*
 * Checks a single feature asynchronously, or checks synchronously whether any feature is
 * available.
 */
namespace Calvelix.Domain.Features.FeaturesAvailability;

public interface IFeatureAvailabilityProvider
{
    Task<bool> IsFeatureAvailable(AvailableFeature feature);
    bool AreAnyFeaturesAvailable();
}
