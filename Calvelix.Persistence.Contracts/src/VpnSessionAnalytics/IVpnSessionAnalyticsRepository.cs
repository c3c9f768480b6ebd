namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics;

/// <summary>
/// Statistics of VPN sessions, one record per session.
/// </summary>
public interface IVpnSessionAnalyticsRepository : IVpnStatisticsRepository<VpnSessionStatistics>
{
}
