/*
 * MediatR request asking, by feature name, for that feature together with its configuration typed
 * as TConfig.
 */
using MediatR;
using Calvelix.Service.Features.FeaturesAvailability.Models;

namespace Calvelix.Service.Features.FeaturesAvailability.Queries;

public record FeatureWithConfigQuery<TConfig> : IRequest<FeatureWithConfig<TConfig>>
    where TConfig : class
{
    public required string FeatureName { get; init; }
}
