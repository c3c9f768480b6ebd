/*
 * Declares a synchronous start method and an awaitable experiment preparation method.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Experiments
{
    public interface IExperiment
    {
        void StartPreparingExperiments();

        Task PrepareExperiments();
    }

}
