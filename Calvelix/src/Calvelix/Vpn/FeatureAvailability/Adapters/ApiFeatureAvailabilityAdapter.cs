/*
 * Bridges the API layer's feature-availability interface onto the experiment service, so a feature
 * counts as enabled exactly when the experiment with the same name is enabled.
 */
using System.Threading.Tasks;
using Calvelix.API.FeatureAvailability;
using Calvelix.Domain.Experiments;

namespace Calvelix.Vpn.FeatureAvailability.Adapters
{
    public class ApiFeatureAvailabilityAdapter : IApiFeatureAvailabilityService
    {
        private readonly IExperimentService _experimentService;

        public ApiFeatureAvailabilityAdapter(IExperimentService experimentService)
        {
            _experimentService = experimentService;
        }

        public async Task<bool> IsFeatureEnabled(string featureName)
        {
            return await _experimentService.IsExperimentEnabled(featureName);
        }
    }
}
