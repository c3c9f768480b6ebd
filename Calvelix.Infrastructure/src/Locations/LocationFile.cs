/*
 * Keeps location lists in a JSON file cache, one list per location type. Every read and write goes
 * through a single async lock, and the blocking cache call runs on the thread pool. An IO or
 * access-denied failure is logged: a read then returns an empty list, and a write is skipped. The
 * typed getters read a cached list and pass it to the location builder. The builder turns the API
 * models into domain locations, and entries that fail its validity check are dropped.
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
using LocationType = Calvelix.Domain.Locations.LocationType;

namespace Calvelix.Infrastructure.Locations
{
    public class LocationFile : ILocationFile
    {
        /// <summary>
        /// A single lock shared by every location type, so a store can never overlap a retrieve,
        /// even when the two use different types.
        /// </summary>
        private readonly Utilities.AsyncLock _cacheLock = new();

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ILocationBuilder _builder;

        private readonly JsonToFileLocationsCache _jsonToFileLocationsCache;

        public LocationFile(JsonToFileLocationsCache jsonToFileLocationsCache, ILocationBuilder builder)
        {
            _jsonToFileLocationsCache = jsonToFileLocationsCache;
            _builder = builder;
        }

        public async Task<List<Location>> RetrieveLocationsFromFile(LocationType type = LocationType.Generic)
        {
            try
            {
                using (await _cacheLock.LockAsync())
                {
                    // Only entries with IsAvailable set are returned. Entries that the gateway
                    // marked unavailable stay in the file but are skipped here.
                    return (await Task.Run(() => _jsonToFileLocationsCache.Retrieve(type))).Where(x => x.IsAvailable)
                        .ToList();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _logger.Error(e, "Couldn't retrieve locations even from file cache");
                return new List<Location>();
            }
        }

        public async Task<List<Location>> RetrieveAllLocationsFromFile()
        {
            try
            {
                using (await _cacheLock.LockAsync())
                {
                    // Unlike RetrieveLocationsFromFile, this keeps entries whose IsAvailable is
                    // false. It always reads the Generic list.
                    return await Task.Run(() => _jsonToFileLocationsCache.Retrieve(LocationType.Generic));
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _logger.Error(e, "Couldn't retrieve locations even from file cache");
                return new List<Location>();
            }
        }

        public async Task<Domain.Locations.Location> GetRandomOptimalLocationFromFile(OptimalLocationType type)
        {
            // Starts from available generic entries only. A failed read gives an empty list, which
            // then ends in the exception below.
            var generic = await RetrieveLocationsFromFile();
            var filteredLocations = generic.Where(_builder.IsApiLocationValid).ToList();
            // Throws NoAvailableLocation when no entry passes IsApiLocationValid.
            if (filteredLocations.Count == 0) throw new DomainException(DomainExceptionTypes.NoAvailableLocation);

            // One random valid entry becomes the chosen location. The full valid list is passed as
            // well, for the builder to use in building it.
            return _builder.BuildOptimalLocation(type, filteredLocations.TakeRandom(), filteredLocations);
        }

        public async Task StoreLocationsToFile(List<Location> locations,
            LocationType type = LocationType.Generic)
        {
            try
            {
                using (await _cacheLock.LockAsync())
                {
                    // On IO or access failure the error is only logged, and the caller gets no
                    // signal that the write was lost.
                    await Task.Run(() => _jsonToFileLocationsCache.Store(locations, type));
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _logger.Error(e, "Couldn't save locations to file cache");
            }
        }

        public async Task<List<Domain.Locations.Location>> GetValidObfuscatedLocationsFromFile()
        {
            var locations = await RetrieveLocationsFromFile(LocationType.Obfuscated);
            return (await _builder.BuildGeneralLocations(locations)).Where(_builder.IsDomainLocationValid).ToList();
        }

        public async Task<List<Domain.Locations.Location>> GetValidStaticLocationsFromFile()
        {
            var locations = await RetrieveLocationsFromFile(LocationType.Static);
            // The static list is the only one built with the second argument set to true, which
            // matches how the gateway builds static locations from the API.
            return (await _builder.BuildGeneralLocations(locations, true)).Where(_builder.IsDomainLocationValid)
                .ToList();
        }

        public async Task<List<Domain.Locations.Location>> GetValidGenericLocationsFromFile()
        {
            var locations = await RetrieveLocationsFromFile();
            return (await _builder.BuildGeneralLocations(locations)).Where(_builder.IsDomainLocationValid)
                .ToList();
        }

        public async Task<List<Domain.Locations.Location>> GetAllValidGenericLocationsFromFile()
        {
            var locations = await RetrieveAllLocationsFromFile();
            return (await _builder.BuildGeneralLocations(locations)).Where(_builder.IsDomainLocationValid)
                .ToList();
        }
    }
}
