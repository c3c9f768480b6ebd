/*
 * Predicates for collection views that accept only a Location of type MultiHop. The favorite
 * variant also requires IsFavorite, and other items are rejected.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Filters;

public static class MultiHopLocationFilters
{
    public static bool IsMultiHopLocation(object obj)
    {
        if (obj is not Location location)
        {
            return false;
        }

        return location.Type == LocationType.MultiHop;
    }

    public static bool IsFavoriteMultiHopLocation(object obj)
    {
        return obj is Location location && location.IsFavorite && location.Type == LocationType.MultiHop;
    }
}
