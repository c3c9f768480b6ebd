/*
 * Predicates for collection-view filters that take an untyped item and accept only a Location of
 * type DedicatedIp. The favorite variant also requires IsFavorite.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Filters;

public static class DedicatedIpLocationFilters
{
    public static bool IsDedicatedIpLocation(object obj)
    {
        if (obj is not Location location)
        {
            return false;
        }

        return location.Type == LocationType.DedicatedIp;
    }

    public static bool IsFavoriteDedicatedIpLocation(object obj)
    {
        return obj is Location location && location.IsFavorite && location.Type == LocationType.DedicatedIp;
    }
}
