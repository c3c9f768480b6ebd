/*
 * Starts preparing experiments with an optional user id, and separately prepares experiments after
 * login for a given user id.
 */
namespace Calvelix.Domain.Experiments;

public interface IExperimentManager
{
    void StartPreparingExperiments(string? userId = null);
    Task PrepareExperimentsAfterLogIn(string userId);
}
