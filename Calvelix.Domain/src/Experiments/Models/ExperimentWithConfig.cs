/*
 * Pairs an experiment's on/off flag with its typed config; both must be set at creation, though
 * Config may be null.
 */
namespace Calvelix.Domain.Experiments.Models;

public record ExperimentWithConfig<T>
    where T : class
{
    public required bool IsEnabled { get; init; }

    public required T? Config { get; init; }
}
