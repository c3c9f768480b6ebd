using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Locations;

public interface ILocationFile
{
    /// <summary>
    /// When type is omitted, retrieve and store both default to Generic locations.
    /// </summary>
    Task<List<API.Models.Location>> RetrieveLocationsFromFile(LocationType type = LocationType.Generic);
    Task<List<API.Models.Location>> RetrieveAllLocationsFromFile();
    /// <summary>
    /// Nullable because the random pick can find nothing.
    /// </summary>
    Task<Location?> GetRandomOptimalLocationFromFile(OptimalLocationType type);
    Task StoreLocationsToFile(List<API.Models.Location> locations, LocationType type = LocationType.Generic);
    Task<List<Location>> GetValidObfuscatedLocationsFromFile();
    Task<List<Location>> GetValidStaticLocationsFromFile();
    Task<List<Location>> GetValidGenericLocationsFromFile();
    Task<List<Location>> GetAllValidGenericLocationsFromFile();
}
