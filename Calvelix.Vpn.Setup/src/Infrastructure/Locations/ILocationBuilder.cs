/*
 * Declares the conversion of API location models into domain Location objects. It builds optimal
 * locations from a bundle or for a single type, and multi-hop locations from stored data or from
 * an entry and exit pair. It also builds plain lists and offers validity checks for API, domain
 * and recent locations. Because of the alias, a bare Location means the domain type, while the API
 * type is always written as API.Models.Location.
 */
using Calvelix.API.Models;
using Calvelix.Domain.Locations;
using Location = Calvelix.Domain.Locations.Location;

namespace Calvelix.Infrastructure.Locations;

public interface ILocationBuilder
{
    List<Location> BuildOptimalLocations(OptimalLocationBundle optimalLocationBundle, IEnumerable<API.Models.Location> locations);
    Location? BuildOptimalLocation(OptimalLocationType type, API.Models.Location? location, IEnumerable<API.Models.Location> locations);
    Task<List<Location>> BuildMultiHopLocations(List<MultiHopLocationData> multiHopData, List<Location> genericLocations);
    Location BuildMultiHopLocation(Location entryLocation, Location exitLocation, Guid? id = null, bool isRecent = false, bool isFavourite = false);
    Location? BuildMultiHopLocation(MultiHopLocation? entryLocation, Location? exitLocation);
    Task<List<Location>> Build(IEnumerable<API.Models.Location> locations, bool isStatic = false);
    bool IsApiLocationValid(API.Models.Location? location);
    bool IsDomainLocationValid(Location? location);
    bool IsRecentLocationValid(
        Location? location,
        List<Location> generalLocations,
        List<Location> doubleLocations,
        List<Location> staticLocations,
        List<Location> obfuscatedLocations,
        List<Location> dedicatedIpLocations);
}
