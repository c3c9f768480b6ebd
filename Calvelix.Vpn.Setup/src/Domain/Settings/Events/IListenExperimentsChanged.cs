/*
 * Synchronous callback contract that receives a sequence of Experiment models as an IEnumerable.
 */
using System.Collections.Generic;
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenExperimentsChanged
    {
        void OnExperimentsChanged(IEnumerable<Experiment> experiments);
    }
}
