/*
 * Looks up one experiment by name, which may return null, and saves experiments as an array.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;

public interface IExperimentRepository
{
    Task<Experiment?> GetExperiment(string experimentName);
    Task UpdateExperiments(Experiment[] experiments);
}
