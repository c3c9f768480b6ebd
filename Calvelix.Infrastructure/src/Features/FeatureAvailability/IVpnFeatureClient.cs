using System.Threading.Tasks;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;

namespace Calvelix.Infrastructure.Features.FeatureAvailability;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation</exception>
public interface IVpnFeatureClient
{
    /// <summary>
    /// All updates go in one array per call. The plain Task means failures can reach the caller
    /// only as exceptions.
    /// </summary>
    Task UpdateExperiments(ExperimentUpdateModel[] experimentUpdates);
}
