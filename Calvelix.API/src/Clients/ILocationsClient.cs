using Calvelix.API.Models;

namespace Calvelix.API.Clients;

public interface ILocationsClient
{
    Task<List<Location>> GetGeneralLocations(bool isRestricted, CancellationToken cancellationToken = default);

    Task<List<Location>> GetStaticLocations(bool isRestricted, CancellationToken cancellationToken = default);

    Task<List<Location>> GetObfuscatedLocations(bool isRestricted, CancellationToken cancellationToken = default);

    /// <summary>
    /// shouldFetchNotEncryptedLocations defaults to false, so callers opt in to not-encrypted
    /// locations.
    /// </summary>
    Task<OptimalLocationBundle> GetOptimalLocations(
        bool isRestricted,
        bool areAllPortsBlocked,
        bool shouldFetchNotEncryptedLocations = false,
        CancellationToken cancellationToken = default);
}
