/*
 * Immutable message holding the location now chosen as the preferred location.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events;

public class PreferredLocationChanged
{
    public PreferredLocationChanged(Location location)
    {
        Location = location;
    }

    public Location Location { get; }
}
