/*
 * Looks up features by name and replaces the whole stored set of features.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.FeaturesAvailability;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class FeatureRepository(PersistenceOptions persistenceOptions) : RepositoryBase<Feature>(persistenceOptions), IFeatureRepository
{
    public async Task<Feature?> GetFeature(string name)
    {
        return await QueryAsync(db => db.SingleOrDefaultAsync(f => f.Name == name));
    }

    public async Task UpdateFeatures(params Feature[] features)
    {
        await Execute(async db =>
        {
            // Enumerating the set loads every stored feature and marks each one for removal, so
            // the given features replace the old ones instead of merging with them; an empty
            // argument leaves the set empty.
            db.RemoveRange(db);
            
            await db.AddRangeAsync(features);
        });
    }
}
