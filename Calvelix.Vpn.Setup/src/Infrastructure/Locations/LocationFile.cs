/*
 * Reads and writes lists of API locations through a JSON file cache and turns them into validated
 * domain locations. Every read and store holds one shared async lock, so file access never
 * overlaps. Reads return an empty list after logging an IOException or
 * UnauthorizedAccessException, and stores log the same errors and return normally. The domain
 * getters read one location type, build it through the builder, then keep only the entries the
 * builder accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Models;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Locations;
using Calvelix.Utilities;
using Location = Calvelix.API.Models.Location;

namespace Calvelix.Infrastructure.Locations
{
    public class LocationFile : ILocationFile
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly JsonToFileLocationsCache _jsonToFileLocationsCache;
        private readonly ILocationBuilder _builder;
        /// <summary>
        /// Shared by reads and stores; the cache's synchronous Retrieve and Store calls run only
        /// while it is held.
        /// </summary>
        private readonly AsyncLock _fileLock = new AsyncLock();

        public LocationFile(JsonToFileLocationsCache jsonToFileLocationsCache, ILocationBuilder builder)
        {
            _jsonToFileLocationsCache = jsonToFileLocationsCache;
            _builder = builder;
        }

        public async Task<List<Location>> RetrieveLocationsFromFile(
            LocationType type = LocationType.Generic)
        {
            using (await _fileLock.LockAsync())
            {
                try
                {
                    // Task.Run keeps the blocking file work off the caller's thread, and the lock
                    // stays held until it finishes.
                    var result = await Task.Run(() => _jsonToFileLocationsCache.Retrieve(type));
                    // Drops unavailable entries: 10 stored locations with 3 unavailable give 7.
                    return result.Where(location => location.IsAvailable).ToList();
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Logger.Error(e, "Failed retrieving locations from file.");
                    // Only these two exception types are absorbed; any other exception propagates
                    // to the caller.
                    return new List<Location>();
                }
            }
        }

        /// <summary>
        /// Always reads the Generic type and applies no availability filter.
        /// </summary>
        private List<Location> RetrieveLocationsFromCache()
        {
            return _jsonToFileLocationsCache.Retrieve(LocationType.Generic);
        }

        public async Task<List<Location>> RetrieveAllLocationsFromFile()
        {
            using (await _fileLock.LockAsync())
            {
                try
                {
                    // Unlike RetrieveLocationsFromFile, this keeps unavailable locations.
                    var result = await Task.Run(RetrieveLocationsFromCache);
                    return result;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Logger.Error(e, "Failed retrieving locations from file.");
                    return new List<Location>();
                }
            }
        }

        public async Task<Domain.Locations.Location> GetRandomOptimalLocationFromFile(
            OptimalLocationType type)
        {
            // Reads available Generic locations; the lock is released before validation and
            // building.
            var locations = await RetrieveLocationsFromFile();
            var filteredLocations = locations.Where(_builder.IsApiLocationValid).ToList();
            if (filteredLocations.Count == 0)
            {
                throw new DomainException(DomainExceptionTypes.NoOptimalLocation);
            }

            // One random valid entry becomes the chosen location, and the whole filtered list is
            // passed along with it.
            return _builder.BuildOptimalLocation(type, filteredLocations.TakeRandom(), filteredLocations);
        }

        public async Task StoreLocationsToFile(
            List<Location> locations,
            LocationType type = LocationType.Generic)
        {
            using (await _fileLock.LockAsync())
            {
                try
                {
                    await Task.Run(() => _jsonToFileLocationsCache.Store(locations, type));
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The failure is only logged, so the caller cannot tell that nothing was
                    // stored.
                    Logger.Error(e, "Storing locations to file failed.");
                }
            }
        }

        /// <summary>
        /// Follows the same read, build and validate steps as the generic getter, but for its own
        /// location type.
        /// </summary>
        public async Task<List<Domain.Locations.Location>> GetValidObfuscatedLocationsFromFile()
        {
            var locations = await RetrieveLocationsFromFile(LocationType.Obfuscated);
            var builtLocations = await _builder.Build(locations, isStatic: false);
            return builtLocations.Where(_builder.IsDomainLocationValid).ToList();
        }

        public async Task<List<Domain.Locations.Location>> GetValidStaticLocationsFromFile()
        {
            var locations = await RetrieveLocationsFromFile(LocationType.Static);
            // The only getter that builds with isStatic set to true.
            var builtLocations = await _builder.Build(locations, isStatic: true);
            return builtLocations.Where(_builder.IsDomainLocationValid).ToList();
        }

        public async Task<List<Domain.Locations.Location>> GetValidGenericLocationsFromFile()
        {
            var locations = await RetrieveLocationsFromFile();
            var builtLocations = await _builder.Build(locations, isStatic: false);
            return builtLocations.Where(_builder.IsDomainLocationValid).ToList();
        }

        public async Task<List<Domain.Locations.Location>> GetAllValidGenericLocationsFromFile()
        {
            // Unavailable entries are also passed to the builder, so only IsDomainLocationValid
            // filters them.
            var locations = await RetrieveAllLocationsFromFile();
            var builtLocations = await _builder.Build(locations, isStatic: false);
            return builtLocations.Where(_builder.IsDomainLocationValid).ToList();
        }
    }
}
