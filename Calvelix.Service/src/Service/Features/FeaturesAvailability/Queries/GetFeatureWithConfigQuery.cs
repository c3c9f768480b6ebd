/*
 * A MediatR request for a named feature and its configuration, returned as a FeatureWithConfig of
 * TConfig.
 */
namespace Calvelix.Service.Features.FeaturesAvailability.Queries
{
    using MediatR;
    using Calvelix.Service.Features.FeaturesAvailability.Models;

    public record GetFeatureWithConfigQuery<TConfig> : IRequest<FeatureWithConfig<TConfig>>
        where TConfig : class
    {
        /// <summary>
        /// Marked required, so every query must set a name in its object initializer.
        /// </summary>
        public required string FeatureName { get; init; }
    }
}
