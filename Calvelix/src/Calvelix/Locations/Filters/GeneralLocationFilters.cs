using Calvelix.Domain.Locations;

// ReSharper disable MemberHidesStaticFromOuterClass

namespace Calvelix.Locations.Filters;

public class GeneralLocationFilters
{
    public static bool IsGeneralLocation(object obj)
    {
        if (!(obj is Location { Type: LocationType.Generic
               or LocationType.Obfuscated })) 
        {
            return false;
        }

        // Any other Location subtype passes, while a GeneralLocation passes only when IsCity is
        // false.
        return obj is not GeneralLocation location || !location.IsCity;
    }

    public static bool IsFavoriteGeneralLocation(object obj)
    {
        return obj is Location
                   { IsFavorite: true, Type: LocationType.Generic or LocationType.Obfuscated };
    }

    public static bool IsSearchGeneralLocation(object obj)
    {
        if (!(obj is Location { Type: LocationType.Generic
               or LocationType.Obfuscated })) 
        {
            return false;
        }

        // For search, a GeneralLocation is left out when AreCitiesAvailable is true.
        return obj is not GeneralLocation location || !location.AreCitiesAvailable;
    }
}
