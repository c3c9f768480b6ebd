/*
 * Pairs an experiment's on/off state with its deserialized, typed configuration.
 */
namespace Calvelix.Service.Features.FeaturesAvailability.Models;

public record FeatureWithConfig<T>
{
    public required bool IsEnabled { get; init; }
    public required T Config { get; init; }
}
