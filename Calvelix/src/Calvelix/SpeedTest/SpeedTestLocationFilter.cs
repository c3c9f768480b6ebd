using System.Windows.Data;
using Calvelix.Domain.Locations;

namespace Calvelix.SpeedTest;

/// <summary>
/// Narrows the speed-test list to one location type. Recommended keeps the given optimal
/// locations; the regions compare with the keys in <see cref="Regions"/>.
/// </summary>
public class SpeedTestLocationFilter
{
    public static void FilterLocations(CollectionViewSource source, List<Location> optimal, SpeedTestLocationType type)
    {
        // Replaces any earlier filter on the view. The list object is captured, so its contents at
        // each refresh decide Recommended. Items that are not SpeedTestLocation are hidden.
        source.View.Filter = item => item is SpeedTestLocation location && Matches(location.Location, optimal, type);
    }

    private static bool Matches(Location location, List<Location> optimal, SpeedTestLocationType type)
    {
        // Types without a case show every location. Recommended matches by Id, so optimal entries
        // need not be the same instances as the listed locations.
        return type switch
        {
            SpeedTestLocationType.Recommended => optimal.Any(a => a.Id == location.Id),
            SpeedTestLocationType.Favorite => location.IsFavorite,
            SpeedTestLocationType.Recent => location.IsRecent,
            SpeedTestLocationType.Europe => location.Region == Regions.Europe,
            SpeedTestLocationType.AsiaPacific => location.Region == Regions.AsiaPacific,
            SpeedTestLocationType.TheAmericas => location.Region == Regions.Americas,
            SpeedTestLocationType.P2P => location.IsP2P,
            SpeedTestLocationType.Virtual => location.IsVirtual,
            SpeedTestLocationType.Physical => location.IsPhysical,
            SpeedTestLocationType.StaticIp => location.IsStatic,
            _ => true
        };
    }
}
