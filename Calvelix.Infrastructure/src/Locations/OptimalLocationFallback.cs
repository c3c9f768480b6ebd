/*
 * Chooses a replacement location for an optimal location type according to a fallback mode. Get
 * wraps the resolution, logs any exception and returns None instead of throwing. The modes reuse a
 * matching valid location from the supplied list, pick a random one of that type from the location
 * file, or return an unresolved OptimalLocation of the type.
 */
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Locations
{
    public class OptimalLocationFallback : IOptimalLocationFallback
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ILocationFile _locationCache;
        private readonly ILocationBuilder _locationBuilder;

        public OptimalLocationFallback(ILocationFile locationCache, ILocationBuilder locationBuilder)
        {
            _locationCache = locationCache;
            _locationBuilder = locationBuilder;
        }

        public async Task<Option<Location>> Get(OptimalLocationType optimalType, LocationFallbackType fallbackType, List<Location> networkLocations)
        {
            try
            {
                return await ResolveLocation(optimalType, fallbackType, networkLocations);
            }
            catch
            {
                // The exception object is not passed to the logger, so only this fixed message is
                // recorded.
                _logger.Error("Failed to retrieve optimal fallback locations.");
            }

            return Option<Location>.None;
        }

        private async Task<Option<Location>> ResolveLocation(OptimalLocationType optimalType, LocationFallbackType fallbackType, List<Location> networkLocations)
        {
            switch (fallbackType)
            {
                case LocationFallbackType.AlreadyPrefetchedOrRandom:
                    return await GetAlreadyPrefetchedOrRandom(optimalType, networkLocations);
                case LocationFallbackType.Random:
                    return await GetRandomLocation(optimalType);
                case LocationFallbackType.UnresolvedOptimal:
                    // Returns an OptimalLocation carrying only the type, with no file or list
                    // lookup; the Location result becomes an Option through an implicit
                    // conversion.
                    return new OptimalLocation(optimalType);
                default:
                    // Any fallback type not listed above gives None.
                    return Option<Location>.None;
            }
        }

        private async Task<Location> GetRandomLocation(OptimalLocationType optimalType)
        {
            return await _locationCache.GetRandomOptimalLocationFromFile(optimalType);
        }

        private async Task<Location> GetAlreadyPrefetchedOrRandom(OptimalLocationType optimalType, IEnumerable<Location> networkLocations)
        {
            // The first entry with the requested type that the builder accepts wins; only if none
            // exists is the file queried for a random one. A null list makes FirstOrDefault throw,
            // which Get catches and turns into None.
            var optimalLocation = networkLocations.FirstOrDefault(l => l.OptimalType == optimalType && _locationBuilder.IsDomainLocationValid(l));
            return optimalLocation ?? await GetRandomLocation(optimalType);
        }
    }
}
