/*
 * Checks experiments by name. The config getters are generic over reference types and may return
 * null.
 */
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Experiments;

public interface IExperimentService
{
    Task<bool> IsExperimentDisabled(string experimentName);
    Task<bool> IsExperimentEnabled(string experimentName);
    Task<T?> GetExperimentConfig<T>(string experimentName) where T : class;
    Task<ExperimentWithConfig<T>?> GetExperimentWithConfig<T>(string experimentName) where T : class;
}
