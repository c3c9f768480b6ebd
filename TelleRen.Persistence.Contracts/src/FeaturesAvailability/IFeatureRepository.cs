/*
 * Async contract to look up one feature by name string and to update features in bulk.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.FeaturesAvailability;

public interface IFeatureRepository
{
  Task<Feature> GetFeature( string name );

  Task UpdateFeatures( Feature[] features );
}
