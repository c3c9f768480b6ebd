/*
 * Declares optimal-location lookup by OptimalLocationType. Callers can pass a filter that picks
 * one Location from a sequence, and a fallback type that defaults to AlreadyPrefetchedOrRandom.
 */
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
        /// Get and GetAll add a forcePrefetch flag, off by default, which TryGetExistingOrCached
        /// lacks.
        /// </summary>
        Task<Location> Get(OptimalLocationType type, Func<IEnumerable<Location>, Location> filter, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom, bool forcePrefetch = false);
        Task<IEnumerable<Location>> GetAll(OptimalLocationType type, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom, bool forcePrefetch = false);
    }
}
