/*
 * Picks a substitute location according to a fallback type. It can reuse a matching valid location
 * from the supplied network list, draw a random optimal location from the location file, or return
 * an unresolved OptimalLocation placeholder. Get is the public entry point: it delegates to
 * TryGetLocation, whose switch dispatches to the helpers, and it turns any exception into a logged
 * None.
 */
namespace Calvelix.Infrastructure.Locations
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Calvelix.Domain.Functional;
    using Calvelix.Domain.Locations;

    #endregion

    public class OptimalLocationFallback : IOptimalLocationFallback
    {
        #region Static Fields and Constants
        private static readonly NLog.Logger Logger =
            NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region Fields
        private readonly ILocationFile _locationCache;
        private readonly ILocationBuilder _locationBuilder;
        #endregion

        #region Constructors

        public OptimalLocationFallback(ILocationFile locationCache, ILocationBuilder locationBuilder)
        {
            _locationCache = locationCache;
            _locationBuilder = locationBuilder;
        }
        #endregion

        #region Public Methods and Operators
        public async Task<Option<Calvelix.Domain.Locations.Location>> Get(OptimalLocationType optimalType,
            LocationFallbackType fallbackType, List<Calvelix.Domain.Locations.Location> networkLocations)
        {
            try
            {
                // Any exception from the location file or the builder lands in the catch below, so
                // callers get None instead of an error.
                return await TryGetLocation(optimalType, fallbackType, networkLocations);
            }
            catch
            {
                // Only the fallback type is logged; the exception itself is not captured.
                Logger.Error($"Error while using location fallback type {fallbackType}");
                return Option<Calvelix.Domain.Locations.Location>.None;
            }
        }
        #endregion

        #region Private Methods

        private async Task<Option<Calvelix.Domain.Locations.Location>> TryGetLocation(OptimalLocationType optimalType,
            LocationFallbackType fallbackType, List<Calvelix.Domain.Locations.Location> networkLocations)
        {
            switch (fallbackType)
            {
                case LocationFallbackType.AlreadyPrefetchedOrRandom:
                    // The helpers return a plain Location, which is converted to the Option result
                    // on return.
                    return await GetAlreadyPrefetchedLocationOrRandom(optimalType, networkLocations);
                case LocationFallbackType.Random:
                    return await GetRandom(optimalType);
                case LocationFallbackType.UnresolvedOptimal:
                    // Returns a placeholder that carries only the optimal type, with no file or
                    // network lookup.
                    return (Calvelix.Domain.Locations.Location)new OptimalLocation(optimalType);
                default:
                    // Fallback types not handled above yield None.
                    return Option<Calvelix.Domain.Locations.Location>.None;
            }
        }

        private async Task<Calvelix.Domain.Locations.Location> GetAlreadyPrefetchedLocationOrRandom(
            OptimalLocationType optimalType, IEnumerable<Calvelix.Domain.Locations.Location> networkLocations)
        {
            // Takes the first entry in list order whose optimal type matches and that the builder
            // accepts as valid; an empty list or no match falls through to a random pick from the
            // file.
            var preparedLocation = networkLocations.FirstOrDefault(location =>
            {
                return location.OptimalType == optimalType && _locationBuilder.IsDomainLocationValid(location);
            });

            if (preparedLocation != null)
                return preparedLocation;

            return await GetRandom(optimalType);
        }

        private async Task<Calvelix.Domain.Locations.Location> GetRandom(
            OptimalLocationType optimalType)
        {
            return await _locationCache.GetRandomOptimalLocationFromFile(optimalType);
        }
        #endregion
    }
}
