/*
 * Contract for storing API location models to a file per LocationType and reading them back,
 * either raw or as valid domain locations. Aliases keep the two Location types apart:
 * LocationModel is the API type and DomainLocation is the domain one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LocationModel = Calvelix.API.Models.Location;
using DomainLocation = Calvelix.Domain.Locations.Location;
using LocationType = Calvelix.Domain.Locations.LocationType;
using OptimalLocationType = Calvelix.Domain.Locations.OptimalLocationType;

namespace Calvelix.Infrastructure.Locations;

public interface ILocationFile
{
    /// <summary>
    /// With no type given, both this read and StoreLocationsToFile default to Generic, so they
    /// address the same locations.
    /// </summary>
    Task<List<LocationModel>> RetrieveLocationsFromFile(LocationType type = LocationType.Generic);
    Task<List<LocationModel>> RetrieveAllLocationsFromFile();
    Task<DomainLocation> GetRandomOptimalLocationFromFile(OptimalLocationType type);
    Task StoreLocationsToFile(List<LocationModel> locations, LocationType type = LocationType.Generic);
    Task<List<DomainLocation>> GetValidObfuscatedLocationsFromFile();
    Task<List<DomainLocation>> GetValidStaticLocationsFromFile();
    Task<List<DomainLocation>> GetValidGenericLocationsFromFile();
    /// <summary>
    /// Its signature matches GetValidGenericLocationsFromFile exactly, so only the names tell the
    /// two apart.
    /// </summary>
    Task<List<DomainLocation>> GetAllValidGenericLocationsFromFile();
}
