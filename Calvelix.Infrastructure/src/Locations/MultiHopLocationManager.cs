/*
 * Builds and stores multi-hop locations made of an entry and an exit, and builds replacements that
 * use a new exit. CreateLocation removes any stored record for the same optimal type, entry and
 * exit, saves the new one, and then asks the locations manager to announce the change.
 * ChangeExitLocation stores nothing; it only raises LocationModified with the rebuilt location.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Locations
{
    public class MultiHopLocationManager : IMultiHopLocationManager
    {
        private readonly ILocationBuilder _locationBuilder;
        private readonly IMultiHopLocationRepository _multiHopRepository;
        private readonly ILocationsManager _locationsManager;

        public MultiHopLocationManager(
            ILocationBuilder locationBuilder,
            IMultiHopLocationRepository multiHopRepository,
            ILocationsManager locationsManager
        )
        {
            _locationBuilder = locationBuilder;
            _multiHopRepository = multiHopRepository;
            _locationsManager = locationsManager;
        }

        public event Action<Location> LocationModified;
        
        public async Task<Location> CreateLocation(Location entry, Location exit)
        {
            Location doubleLocation = _locationBuilder.BuildMultiHopLocation(entry, exit);

            // Deleting the matching record before the save prevents a second record for the same
            // entry/exit pair. A null result means there is nothing to remove.
            var dataToDelete = await _multiHopRepository.FindData(entry.OptimalType, entry.Id, exit.Id);

            if (dataToDelete != null)
                await _multiHopRepository.Delete(dataToDelete.Id);
            
            await _multiHopRepository.Save(doubleLocation);
            await _locationsManager.FireDoubleLocationsChangedEvent();

            return doubleLocation;
        }
        
        public void ChangeExitLocation(Location existingLocation, Location newExit)
        {
            // The existing location's TransitLocation becomes the entry; .Value requires that it
            // is set.
            Location vpnLocationWithNewExit = _locationBuilder.BuildMultiHopLocation(existingLocation.TransitLocation.Value, newExit);
            
            LocationModified?.Invoke(vpnLocationWithNewExit);
        }
    }
}
