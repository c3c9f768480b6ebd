/*
 * Extension method that turns an Experiment into an ExperimentWithConfig by reading its variant
 * and its typed config.
 */
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Experiments.Mappers;

public static class ExperimentMappers
{
    public static ExperimentWithConfig<T> ToExperimentWithConfig<T>(this Experiment experiment)
        where T : class => new()
    {
        // Enabled only when the experiment is on its B variant; the config lookup is given default
        // as its fallback.
        IsEnabled = experiment.IsBVariant(),
        Config = experiment.GetConfigValueOrDefault<T>(default)
    };
}
