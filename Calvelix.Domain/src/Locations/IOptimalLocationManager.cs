/*
 * Declares how an optimal Location is obtained for an OptimalLocationType. Single-result queries
 * take a filter that reduces a sequence of candidates to one Location, and a LocationFallbackType
 * that defaults to AlreadyPrefetchedOrRandom.
 */
using Calvelix.Utilities.Functional;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Locations
{
    public interface IOptimalLocationManager
    {
        Task<Location> GetPrefetchedOrUnresolvedOptimal(OptimalLocationType type);
        Task<Location> TryGetExistingOrCached(OptimalLocationType type, Func<IEnumerable<Location>, Location> filter, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom);
        /// <summary>
        /// Only Get and GetAll accept forcePrefetch, and it defaults to false.
        /// </summary>
        Task<Location> Get(OptimalLocationType type, Func<IEnumerable<Location>, Location> filter, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom, bool forcePrefetch = false);
        Task<IEnumerable<Location>> GetAll(OptimalLocationType type, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom, bool forcePrefetch = false);
    }
}
