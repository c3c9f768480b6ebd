/*
 * Answers feature-flag questions by loading a named experiment from storage and treating it as
 * enabled only when it is the B variant. A missing experiment counts as disabled and has no
 * config. The extension helpers search an in-memory sequence of experiments by name, ignoring
 * case.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.Experiments;

public class ExperimentService : IExperimentService
{
    private readonly IExperimentStorage _experimentStorage;

    public ExperimentService(IExperimentStorage settingsStorage)
    {
        _experimentStorage = settingsStorage;
    }

    public async Task<bool> IsExperimentDisabled(string experimentName)
    {
        return !await IsExperimentEnabled(experimentName);
    }

    public async Task<bool> IsExperimentEnabled(string experimentName)
    {
        var experiment = await _experimentStorage.GetExperiment(experimentName);
        // A missing experiment yields false, so IsExperimentDisabled returns true for unknown
        // names.
        return experiment?.IsBVariant() ?? false;
    }

    public async Task<T?> GetExperimentConfig<T>(string experimentName) where T : class
    {
        var experiment = await _experimentStorage.GetExperiment(experimentName);
        // Null when the experiment is missing; otherwise the stored config, or default(T) (null,
        // since T is a class) when none is present.
        return experiment?.GetConfigValueOrDefault<T>(default);
    }

    public async Task<ExperimentWithConfig<T>?> GetExperimentWithConfig<T>(string experimentName) where T : class
    {
        var experiment = await _experimentStorage.GetExperiment(experimentName);
        // Null when the experiment is missing; enabled only for the B variant, as above.
        return experiment is null
            ? null
            : new ExperimentWithConfig<T> { IsEnabled = experiment.IsBVariant(), Config = experiment.GetConfigValueOrDefault<T>(default) };
    }
}

public static class Extensions
{
    public static bool HasBVariantOf(this IEnumerable<Experiment> experiments, string experimentName)
    {
        return experiments.Any(e => e.IsBVariantOf(experimentName));
    }

    public static Experiment? GetExperiment(this IEnumerable<Experiment> experiments, string experimentName)
    {
        // SingleOrDefault throws if more than one entry matches the name ignoring case, such as
        // "Feature" and "feature".
        return experiments.SingleOrDefault(e => string.Equals(e.ExperimentName, experimentName, StringComparison.OrdinalIgnoreCase));
    }

    public static Experiment? GetLocalNetExperiment(this IEnumerable<Experiment> experiments)
    {
        return GetExperiment(experiments, ExperimentNames.FeatureLocalNet);
    }
}
