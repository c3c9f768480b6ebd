/*
 * Declares async persistence of multi-hop locations and their MultiHopLocationData. Data is found
 * or checked for existence by entry type, entry id and exit id together, and deleted by Guid.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Locations;

public interface IMultiHopLocationRepository
{
    Task<List<Location>> GetAll();
    Task<MultiHopLocationData?> FindData(OptimalLocationType entryLocationType, Guid entryLocationId, Guid exitLocationId);
    Task Save(Location location);
    Task Save(List<MultiHopLocationData> data);
    Task Save(MultiHopLocationData data);
    Task Delete(Guid id);
    Task<bool> Exists(OptimalLocationType entryLocationType, Guid entryLocationId, Guid exitLocationId);
}
