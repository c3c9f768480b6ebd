/*
 * Listener that receives the updated experiments as an enumerable of Experiment models.
 */
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenExperimentsChanged
    {
        void OnExperimentsChanged(IEnumerable<Experiment> experiments);
    }
}
