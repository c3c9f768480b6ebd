/*
 * Declares reading one Experiment by name or all of them; ISettingsStorage declares the same
 * GetExperiments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Settings
{
    public interface IExperimentStorage
    {
        Task<Experiment> GetExperiment(string experimentName);

        Task<List<Experiment>> GetExperiments();
    }
}
