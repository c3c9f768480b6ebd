/*
 * Options record for custom locations: enabled flag, location limit and section name.
 */
namespace Calvelix.Locations.CustomLocation.Options;

public record CustomLocationOptions(bool IsEnabled, int MaxLocationsCount)
{
    public const string ConfigurationSection = "customLocationOptions";
}
