/*
 * Creates and re-targets multi-hop locations. CreateLocation builds an entry/exit pair through the
 * location builder, replaces any stored record for the same optimal type and endpoint ids, saves
 * the new one and then notifies the locations manager. ChangeExitLocation only rebuilds the
 * location and announces it through LocationModified, without storing anything.
 */
namespace Calvelix.Infrastructure.Locations
{
    #region Using Directives

    using System;
    using System.Threading.Tasks;
    using Location = Calvelix.Domain.Locations.Location;

    #endregion

    public class MultiHopLocationManager : IMultiHopLocationManager
    {
        #region Fields
        private readonly ILocationBuilder _locationBuilder;
        private readonly IMultiHopLocationRepository _multiHopRepository;
        private readonly Calvelix.Domain.Locations.ILocationsManager _locationsManager;

        /// <summary>
        /// Raised by ChangeExitLocation with the rebuilt location; with no subscribers the rebuilt
        /// location is simply discarded.
        /// </summary>
        public event Action<Location> LocationModified;
        #endregion

        #region Constructors
        public MultiHopLocationManager(ILocationBuilder locationBuilder, IMultiHopLocationRepository multiHopRepository,
            Calvelix.Domain.Locations.ILocationsManager locationsManager)
        {
            _locationBuilder = locationBuilder;
            _multiHopRepository = multiHopRepository;
            _locationsManager = locationsManager;
        }
        #endregion

        #region Public Methods and Operators
        public async Task<Location> CreateLocation(Location entry, Location exit)
        {
            var location = _locationBuilder.BuildMultiHopLocation(entry, exit);

            // The lookup key is the entry's optimal type plus both ids, so re-creating the same
            // pair finds the earlier record and deletes it before saving, which leaves one stored
            // entry per pair.
            var data = await _multiHopRepository.FindData(entry.OptimalType, entry.Id, exit.Id);
            if (data != null)
                await _multiHopRepository.Delete(data.Id);

            await _multiHopRepository.Save(location);
            await _locationsManager.FireDoubleLocationsChangedEvent();
            return location;
        }

        public void ChangeExitLocation(Location existingLocation, Location newExit)
        {
            // The existing location's transit location is reused as the entry, so only the exit
            // changes.
            var location = _locationBuilder.BuildMultiHopLocation(existingLocation.TransitLocation.Value, newExit);
            LocationModified?.Invoke(location);
        }
        #endregion
    }
}
