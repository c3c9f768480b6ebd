/*
 * Declares an asynchronous check of whether a named feature is enabled.
 */
namespace Calvelix.API.FeatureAvailability;

public interface IApiFeatureAvailabilityService
{
    Task<bool> IsFeatureEnabled(string featureName);
}
