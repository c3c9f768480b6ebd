using System.Globalization;
using Calvelix.Application.Resources.Geo;
using Calvelix.Domain.Locations;

namespace Calvelix.Locations;

/// <summary>
/// Country name of a location in the given culture, from the Geo resources keyed by the location
/// code; the untranslated country when the resources hold no entry.
/// </summary>
public static class LocationCountryTranslator
{
    public static string GetTranslatedLocationString(Location location, CultureInfo culture) =>
        (location.Code is null ? null : Geo.ResourceManager.GetString(location.Code, culture)) ?? location.Country;
}
