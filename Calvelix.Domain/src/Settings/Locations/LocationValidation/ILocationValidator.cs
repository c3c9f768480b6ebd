/*
 * Validates a location for a preset location type and returns an empty Option when there is no
 * valid result; it also raises NeedToSaveNewLocation with event args.
 */
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Settings.Locations.LocationValidation;

public interface ILocationValidator
{
    event EventHandler<NewValidatedLocationEventArgs> NeedToSaveNewLocation;
    Task<Option<Location>> GetValidatedLocation(Location location, PresetLocationType locationType);
}
