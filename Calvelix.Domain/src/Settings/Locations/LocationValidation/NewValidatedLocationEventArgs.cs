/*
 * Immutable, sealed event data that pairs the location found by validation with the preset
 * location type it was validated for.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Locations.LocationValidation;

public sealed class NewValidatedLocationEventArgs : EventArgs
{
    public NewValidatedLocationEventArgs(Location location, PresetLocationType locationType)
    {
        Location = location;
        LocationType = locationType;
    }

    public Location Location { get; }
    public PresetLocationType LocationType { get; }
}
