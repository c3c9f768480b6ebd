using LiteDB;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;

namespace Calvelix.Persistence.LiteDb.Configurations;

public static class AnalyticsPersistenceConfigurator
{
    public static void ConfigureVpnSessionStatisticsModels()
    {
        // SessionId is the key for both statistics models; autoId makes LiteDB generate it on
        // insert. The global mapper must be set up before these collections are used.
        BsonMapper.Global.Entity<VpnStatisticsModel<VpnSessionStatistics>>()
            .Id(x => x.SessionId, autoId: true);
        
        BsonMapper.Global.Entity<VpnStatisticsModel<UserRatingStatistics>>()
            .Id(x => x.SessionId, autoId: true);
    }

    public static void ConfigureUserBehaviorModels()
    {
        BsonMapper.Global.Entity<AnalyticsDataDto>()
            .Id(a => a.Id, true)
            .Field(a => a.Data, "Data");
    }
}
