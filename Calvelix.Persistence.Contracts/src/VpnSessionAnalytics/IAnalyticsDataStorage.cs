/*
 * Declares async storage of analytics records: append one, read all as an array, count them, or
 * delete them all.
 */
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics
{
    public interface IAnalyticsDataStorage
    {
        Task<AnalyticsDataDto[]> GetAllAnalyticsData();
        Task AddAnalyticsData(AnalyticsDataDto analyticsData);
        Task DeleteAllAnalyticsData();
        Task<int> GetAnalyticsDataCount();
    }

}
