/*
 * Answers API feature-availability checks by sending the feature name as an IsFeatureEnabledQuery
 * through MediatR and returning the handler's result.
 */
using System.Threading.Tasks;
using MediatR;
using Calvelix.API.FeatureAvailability;
using Calvelix.Service.Features.FeaturesAvailability.Queries;

namespace Calvelix.Service.Common.Api.Adapters;

public class ApiFeatureAvailabilityAdapter(IMediator mediator) : IApiFeatureAvailabilityService
{
    public Task<bool> IsFeatureEnabled(string featureName)
    {
        // The mediator's task is returned without awaiting it here, so the caller awaits the
        // handler's answer directly.
        return mediator.Send(new IsFeatureEnabledQuery { FeatureName = featureName });
    }
}
