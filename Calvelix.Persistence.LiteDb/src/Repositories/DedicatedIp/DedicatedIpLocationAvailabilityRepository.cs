/*
 * Keeps one dedicated-IP availability flag as a single LiteDB document under a fixed id, read and
 * written through the base repository's Query and Execute helpers.
 */
using LiteDB;
using Calvelix.Persistence.Contracts.DedicatedIp;

namespace Calvelix.Persistence.LiteDb.Repositories.DedicatedIp;

public class DedicatedIpLocationAvailabilityRepository : RepositoryBase<DedicatedIpLocationAvailabilityData>, IDedicatedIpLocationAvailabilityRepository
{
    private const string DedicatedIpLocationAvailabilityDataCollection = "DedicatedIpLocationAvailabilityData";
    private const int ConstantId = 1;

    public DedicatedIpLocationAvailabilityRepository(ILiteDatabase database)
        : base(database, DedicatedIpLocationAvailabilityDataCollection) { }

    public async Task<bool> GetIsDedicatedIpAvailable()
    {
        var data = await Query(c => c.FindById(ConstantId));
        // Before any flag has been stored, FindById returns no document, so availability reads as
        // false.
        return data is not null && data.IsAvailable;
    }

    /// <summary>
    /// Upsert inserts or replaces the one document, so repeated calls never add records.
    /// </summary>
    public async Task SetIsDedicatedIpLocationAvailable(bool isAvailable) => await Execute(c => c.Upsert(ConstantId, new DedicatedIpLocationAvailabilityData
    {
        IsAvailable = isAvailable
    }));
}
