/*
 * Contract for building domain Locations from API location models and validating them. The
 * Location alias binds to the domain type, so an unqualified Location is the domain one, while the
 * API type is always written out in full. Builders cover optimal, multi-hop and general locations.
 * Validators check API models, domain locations with or without restricted-mode state, and recent
 * locations against five lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.API.Models;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency.Models;
using Location = Calvelix.Domain.Locations.Location;

namespace Calvelix.Infrastructure.Locations;

public interface ILocationBuilder
{
    List<Location> BuildOptimalLocations(OptimalLocationBundle optimalLocationBundle, IEnumerable<Calvelix.API.Models.Location> locations);
    Location BuildOptimalLocation(OptimalLocationType type, Calvelix.API.Models.Location location, IEnumerable<Calvelix.API.Models.Location> locations);
    Task<List<Location>> BuildMultiHopLocations(List<MultiHopLocationData> multiHopData, List<Location> genericLocations);
    /// <summary>
    /// The id defaults to null and both flags default to false, letting callers set them on the
    /// combined location when needed.
    /// </summary>
    Location BuildMultiHopLocation(Location entryLocation, Location exitLocation, Guid? id = null, bool isRecent = false, bool isFavorite = false);
    Location BuildMultiHopLocation(MultiHopLocation entryLocation, Location exitLocation);
    /// <summary>
    /// isStatic defaults to false here and in BuildGeneralLocations.
    /// </summary>
    Task<List<Location>> Build(IEnumerable<Calvelix.API.Models.Location> locations, bool isStatic = false);
    Task<List<Location>> BuildGeneralLocations(IEnumerable<Calvelix.API.Models.Location> locations, bool isStatic = false);
    bool IsApiLocationValid(Calvelix.API.Models.Location location);
    bool IsDomainLocationValid(Location location, RestrictedModeStateModel restrictedState);
    bool IsDomainLocationValid(Location location);
    bool IsRecentLocationValid(Location location, List<Location> generalLocations, List<Location> doubleLocations, List<Location> staticLocations, List<Location> obfuscatedLocations, List<Location> dedicatedIpLocations);
}
