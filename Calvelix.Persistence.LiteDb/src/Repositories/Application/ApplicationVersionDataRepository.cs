/*
 * Stores application version data as a single document in the ApplicationVersionData collection,
 * always under id 1, so each update replaces the previous record and reads find at most that one.
 */
using System.Linq.Expressions;
using LiteDB;
using Calvelix.Persistence.Contracts.Application;


namespace Calvelix.Persistence.LiteDb.Repositories.Application;

public class ApplicationVersionDataRepository : RepositoryBase<ApplicationVersionData>
    , IApplicationVersionDataRepository
{
    private const string ApplicationSettingsDataCollection = "ApplicationVersionData";
    private const int ConstantRowId = 1;

    public ApplicationVersionDataRepository(ILiteDatabase database)
        : base(database, ApplicationSettingsDataCollection) { }

    public async Task UpdateApplicationVersionData(ApplicationVersionData version)
    {
        await Execute(collection =>
        {
            // The caller's Id is overridden so Upsert with id 1 inserts the first time and
            // replaces afterward.
            var versionWithId = version with { Id = ConstantRowId };
            collection.Upsert(ConstantRowId, versionWithId);
        });
    }

    public async Task<ApplicationVersionData?> GetApplicationVersionData()
    {
        return await Query(collection =>
        {
            var data =  collection.FindOne(x => x.Id == ConstantRowId);
            // The date is converted to UTC kind on read; null means nothing has been stored yet.
            return data is null
                ? null
                : data with { LastUpdateDate = data.LastUpdateDate.ToUniversalTime() };
        });
    }

    public async Task<bool?> GetIsInitialApplicationVersion()
    {
        return (await Query(collection => collection.FindOne(x => x.Id == ConstantRowId)))?.IsInitialApplicationVersion;
    }
}
