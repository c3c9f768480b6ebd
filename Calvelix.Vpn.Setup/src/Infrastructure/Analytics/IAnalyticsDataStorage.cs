/*
 * Synchronous store of AnalyticsDataDto entries that can add, read all, count and delete all.
 */
namespace Calvelix.Infrastructure.Analytics
{
    public interface IAnalyticsDataStorage
    {
        AnalyticsDataDto[] GetAll();

        void Add(AnalyticsDataDto analyticsData);

        void DeleteAll();

        int GetCount();
    }
}
