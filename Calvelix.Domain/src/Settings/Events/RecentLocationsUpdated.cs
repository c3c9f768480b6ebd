/*
 * Record holding required RecentLocations typed as IEnumerable, so record equality compares the
 * sequence reference, not the locations.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events;

public record RecentLocationsUpdated
{
    public required IEnumerable<Location> RecentLocations { get; init; }
}
