using Calvelix.API.Models.Experiments;

namespace Calvelix.API.Clients;

public interface IExperimentClient
{
    /// <summary>
    /// Lists the experiment variants for the given user.
    /// </summary>
    Task<List<ExperimentVariant>> GetExperiments(string userId, CancellationToken cancellationToken = default);
}
