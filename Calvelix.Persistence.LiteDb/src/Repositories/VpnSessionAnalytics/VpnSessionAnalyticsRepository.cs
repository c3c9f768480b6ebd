/*
 * Analytics repository for VPN session statistics that inherits every operation and stores its
 * records in the "VpnSessionStatistics" collection.
 */
using LiteDB;

using Calvelix.Persistence.Contracts.VpnSessionAnalytics;

namespace Calvelix.Persistence.LiteDb.Repositories.VpnSessionAnalytics;

public class VpnSessionAnalyticsRepository : AnalyticsRepository<VpnSessionStatistics>,
    IVpnSessionAnalyticsRepository
{
    private const string VpnSessionAnalyticsCollection = "VpnSessionStatistics";
    public VpnSessionAnalyticsRepository(ILiteDatabase database) : base(database, VpnSessionAnalyticsCollection) { }
}
