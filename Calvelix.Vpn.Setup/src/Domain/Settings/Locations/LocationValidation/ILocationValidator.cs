/*
 * Asynchronous validator that returns an Option of Location for a location and a
 * PresetLocationType. Subscribers to its event receive NewValidatedLocationEventArgs.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Locations.LocationValidation
{
    public interface ILocationValidator
    {
        event EventHandler<NewValidatedLocationEventArgs> NeedToSaveNewLocation;

        // used only for quick connect locations
        Task<Option<Location>> GetValidatedLocation(Location location, PresetLocationType locationType);
    }
}
