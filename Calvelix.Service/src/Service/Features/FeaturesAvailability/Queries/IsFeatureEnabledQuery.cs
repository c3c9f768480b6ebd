/*
 * Mediator query asking whether the experiment with the given feature name is enabled.
 */
using MediatR;

namespace Calvelix.Service.Features.FeaturesAvailability.Queries;

public record IsFeatureEnabledQuery : IRequest<bool>
{
    public required string FeatureName { get; init; }
}
