/*
 * Experiment preparation contract with a synchronous start method and an awaitable preparation
 * task.
 */
namespace Calvelix.Domain.Experiments
{
    public interface IExperiment
    {
        void StartPreparingExperiments();
        Task PrepareExperiments();
    }
}
