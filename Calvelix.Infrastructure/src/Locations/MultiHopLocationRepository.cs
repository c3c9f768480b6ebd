/*
 * Stores multi-hop location records through user settings storage and builds domain locations from
 * them. GetAll, each save and each delete hold one async lock, so building the list from stored
 * records and the location file's generic locations is not interleaved with a write through this
 * instance. FindData and Exists go to storage without the lock. Saving a domain location reduces
 * it to a record of its id, exit id, entry type and entry id.
 */
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DomainLocation = Calvelix.Domain.Locations.Location;

namespace Calvelix.Infrastructure.Locations
{
    public class MultiHopLocationRepository : IMultiHopLocationRepository
    {
        private readonly IUserSettingsStorage _settingsStorage;
        private readonly ILocationBuilder _locationBuilder;
        private readonly ILocationFile _locationFile;
        /// <summary>
        /// Held for the whole build in GetAll and around each single save and delete; the list
        /// overload takes it once per item, not for the batch.
        /// </summary>
        private readonly AsyncLock _loadSaveLock = new();

        public MultiHopLocationRepository(IUserSettingsStorage settingsStorage, ILocationBuilder locationBuilder, ILocationFile locationFile)
        {
            _settingsStorage = settingsStorage;
            _locationBuilder = locationBuilder;
            _locationFile = locationFile;
        }

        public async Task<List<DomainLocation>> GetAll()
        {
            using (await _loadSaveLock.LockAsync())
            {
                var data = await _settingsStorage.GetMultiHopLocationData();
                var networkLocations = await _locationFile.GetAllValidGenericLocationsFromFile();
                var locations = await _locationBuilder.BuildMultiHopLocations(data, networkLocations);

                // Locations the builder rejects are dropped, then the rest are sorted by one
                // string key: the optimal type name for optimal transit entries and the country
                // for the others, so both kinds are mixed by that key.
                return locations
                    .Where(_locationBuilder.IsDomainLocationValid)
                    .OrderBy(location => location.TransitLocation.Value.IsOptimal ? location.TransitLocation.Value.OptimalType.ToString() : location.TransitLocation.Value.Country)
                    .ToList();
            }
        }

        public async Task<MultiHopLocationData> FindData(OptimalLocationType entryLocationType, Guid entryLocationId, Guid exitLocationId)
        {
            return await _settingsStorage.FindMultiHopLocationData(entryLocationType, entryLocationId, exitLocationId);
        }

        public async Task Save(DomainLocation location)
        {
            var transitLocation = location.TransitLocation.Value;

            // An optimal entry is stored with Guid.Empty as its entry id and is identified by its
            // type; only an entry of type None keeps the transit location's id.
            var entryLocationId = transitLocation.OptimalType == OptimalLocationType.None ? transitLocation.Id : Guid.Empty;
            var data = new MultiHopLocationData
            {
                Id = location.Id,
                EntryLocationId = entryLocationId,
                ExitLocationId = location.ExitLocationId,
                EntryLocationType = transitLocation.OptimalType
            };

            await Save(data);
        }

        public async Task Save(List<MultiHopLocationData> data)
        {
            // Each item takes and releases the lock on its own, so other operations can run
            // between items, and an exception stops the items after it.
            foreach (var item in data)
            {
                await Save(item);
            }
        }

        public async Task Save(MultiHopLocationData data)
        {
            using (await _loadSaveLock.LockAsync())
            {
                await _settingsStorage.SaveMultiHopLocationData(data);
            }
        }

        public async Task Delete(Guid id)
        {
            using (await _loadSaveLock.LockAsync())
            {
                await _settingsStorage.DeleteMultiHopLocationData(id);
            }
        }

        public async Task<bool> Exists(OptimalLocationType optimalLocationType, Guid entryLocationId, Guid exitLocationId)
        {
            // True when storage finds a record matching the type and both ids, using the same
            // lookup as FindData.
            return await FindData(optimalLocationType, entryLocationId, exitLocationId) != null;
        }
    }
}
