/*
 * Predicates for collection views that accept only a Location of type Static. The favorite variant
 * also requires IsFavorite, and other items are rejected.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Filters;

public class StaticIpLocationFilters
{
    public static bool IsStaticIpLocation(object obj)
    {
        if (obj is not Location location)
        {
            return false;
        }

        return location.Type == LocationType.Static;
    }

    public static bool IsFavoriteStaticIpLocation(object obj)
    {
        return obj is Location location && location.IsFavorite && location.Type == LocationType.Static;
    }
}
