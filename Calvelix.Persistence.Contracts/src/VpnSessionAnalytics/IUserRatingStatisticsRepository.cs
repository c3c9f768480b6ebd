namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics;

/// <summary>
/// User rating statistics, one record per session.
/// </summary>
public interface IUserRatingStatisticsRepository : IVpnStatisticsRepository<UserRatingStatistics>
{
}
