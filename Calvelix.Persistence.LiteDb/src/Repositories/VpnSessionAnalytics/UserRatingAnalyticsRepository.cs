/*
 * Analytics repository for user-rating statistics that adds nothing to AnalyticsRepository and
 * stores its records in the "UserRatingStatistics" collection.
 */
using LiteDB;

using Calvelix.Persistence.Contracts.VpnSessionAnalytics;

namespace Calvelix.Persistence.LiteDb.Repositories.VpnSessionAnalytics;

public class UserRatingAnalyticsRepository  : AnalyticsRepository<UserRatingStatistics>, IUserRatingStatisticsRepository
{
    private const string UserRatingStatisticsCollection = "UserRatingStatistics";

    public UserRatingAnalyticsRepository(ILiteDatabase database) : base(database, UserRatingStatisticsCollection)
    {
    }
}
