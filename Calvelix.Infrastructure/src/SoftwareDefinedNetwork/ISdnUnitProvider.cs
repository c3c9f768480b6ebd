/*
 * Maps a location to its SDN unit name.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public interface ISdnUnitProvider
{
    string GetSdnUnit(Location location);
}
