/*
 * Creates and changes multi-hop locations, each built by ILocationBuilder from an entry and an
 * exit location. Creation replaces any stored record that matches the same optimal type, entry and
 * exit, then announces the change. Changing the exit only publishes a message and stores nothing.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Infrastructure.Locations;

namespace Calvelix.Locations.Managers
{
    public class MultiHopLocationManager : IMultiHopLocationManager
    {
        private readonly ILocationBuilder _locationBuilder;
        private readonly IMultiHopLocationRepository _multiHopRepository;
        private readonly ILocationsManager _locationsManager;
        private readonly IEventAggregator _eventAggregator;

        public MultiHopLocationManager(ILocationBuilder locationBuilder, IMultiHopLocationRepository multiHopRepository, ILocationsManager locationsManager, IEventAggregator eventAggregator)
        {
            _locationBuilder = locationBuilder;
            _multiHopRepository = multiHopRepository;
            _locationsManager = locationsManager;
            _eventAggregator = eventAggregator;
        }

        public async Task<Location> CreateLocation(Location entry, Location exit)
        {
            var multiHopLocation = _locationBuilder.BuildMultiHopLocation(entry, exit);

            // The lookup uses the entry's OptimalType with both ids, and a match is deleted so the
            // save replaces it rather than adding beside it.
            var data = await _multiHopRepository.FindData(entry.OptimalType, entry.Id, exit.Id);
            if (data != null)
            {
                await _multiHopRepository.Delete(data.Id);
            }

            await _multiHopRepository.Save(multiHopLocation);
            // The change event fires only after the save has been awaited.
            await _locationsManager.FireDoubleLocationsChangedEvent();

            return multiHopLocation;
        }

        public async Task ChangeExitLocation(Location existingLocation, Location newExit)
        {
            // The new location keeps the existing transit location as its entry.
            var newLocation = _locationBuilder.BuildMultiHopLocation(existingLocation.TransitLocation.Value, newExit);
            await _eventAggregator.PublishOnCurrentThreadAsync(new ExitLocationChangedMessage { Location = newLocation });
        }
    }
}
