/*
 * An ISdnUnitProvider that returns an empty unit for every location.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public class EmptySdnUnitProviderManager : ISdnUnitProvider
{
    public string GetSdnUnit(Location location) => string.Empty;
}
