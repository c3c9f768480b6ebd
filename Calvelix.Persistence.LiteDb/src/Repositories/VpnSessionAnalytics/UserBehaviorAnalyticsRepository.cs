/*
 * Stores behavior records in the "AnalyticsData" collection. Callers insert records, read them all
 * back as an array, count them, or clear the whole collection.
 */
using System.Linq;
using System.Threading.Tasks;

using LiteDB;

using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Persistence.LiteDb.Configurations;

namespace Calvelix.Persistence.LiteDb.Repositories.VpnSessionAnalytics;

public class UserBehaviorAnalyticsRepository : RepositoryBase<AnalyticsDataDto>, IAnalyticsDataStorage
{
    private const string AnalyticsDataCollection = "AnalyticsData";

    static UserBehaviorAnalyticsRepository()
    {
        // This runs once for the type, before the first instance is built, so model setup is done
        // before any repository call.
        AnalyticsPersistenceConfigurator.ConfigureUserBehaviorModels();
    }

    public UserBehaviorAnalyticsRepository(ILiteDatabase database) : base(database, AnalyticsDataCollection)
    {
    }

    public async Task<AnalyticsDataDto[]> GetAllAnalyticsData() =>
        await Query(collection =>
            collection.FindAll().ToArray()
        );

    public async Task AddAnalyticsData(AnalyticsDataDto analyticsData) =>
        await Execute(collection =>
        {
            collection.Insert(analyticsData);
        });

    public async Task DeleteAllAnalyticsData() =>
        await Execute(collection =>
        {
            // Removes every record in the collection, whatever its content.
            collection.DeleteAll();
        });

    public async Task<int> GetAnalyticsDataCount() =>
        await Query(collection =>
            collection.Count()
        );
}
