/*
 * Holds location preferences; the three non-nullable members start as null and must be assigned
 * before being read.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Service.Persistence;

public class LocationSettings
{
    public List<Location> RecentLocations { get; set; } = null!;

    public List<Guid> FavoriteLocations { get; set; } = null!;

    public Location LastLocation { get; set; } = null!;

    public Location? AutoConnectLocation { get; set; }

    public Location? LastOptimalLocation { get; set; }
}
