/*
 * Picks a fallback location from the given network locations. The Option result may come back
 * empty.
 */
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Locations;

public interface IOptimalLocationFallback
{
    Task<Option<Location>> Get(OptimalLocationType optimalType, LocationFallbackType fallbackType, List<Location> networkLocations);
}
