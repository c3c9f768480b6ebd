/*
 * Declares an asynchronous store for locations and multi-hop data, where data is found by entry
 * location type, entry id and exit id. Save is overloaded for one location, one record or a list.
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
