/*
 * Event carrying which location type tab became active, fixed at construction.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Events;

public class LocationsTabChanged
{
    public LocationsTabChanged(LocationType activeTab)
    {
        ActiveTab = activeTab;
    }

    public LocationType ActiveTab { get; }
}
