/*
 * Declares an async fallback lookup that returns Option<Location> from a supplied list of network
 * locations.
 */
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Locations;

public interface IOptimalLocationFallback
{
    Task<Option<Location>> Get(OptimalLocationType optimalType, LocationFallbackType fallbackType, List<Location> networkLocations);
}
