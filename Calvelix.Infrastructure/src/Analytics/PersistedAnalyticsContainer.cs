/*
 * A capacity-bounded queue of analytics records held in storage. Both public methods take the same
 * async lock, so a count check and the add or read-and-delete that follows do not interleave on
 * this instance.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Analytics
{
    public class PersistedAnalyticsContainer
    {
        private readonly Calvelix.Persistence.Contracts.VpnSessionAnalytics.IAnalyticsDataStorage _storage;
        private readonly int _capacity;

        public PersistedAnalyticsContainer(Calvelix.Persistence.Contracts.VpnSessionAnalytics.IAnalyticsDataStorage storage, int capacity)
        {
            _storage = storage;
            _capacity = capacity;
        }

        private readonly AsyncLock _lock = new();

        public async Task<Calvelix.Persistence.Contracts.VpnSessionAnalytics.AnalyticsDataDto[]> DequeueAll()
        {
            using var _ = await _lock.LockAsync();

            // With nothing stored, no read or delete call reaches storage.
            if (await GetCount() == 0)
                return Array.Empty<Calvelix.Persistence.Contracts.VpnSessionAnalytics.AnalyticsDataDto>();

            var analytics = await _storage.GetAllAnalyticsData();
            // Deleting under the same lock as the read means no TryEnqueue can add a record
            // between the two calls and lose it.
            await _storage.DeleteAllAnalyticsData();
            return analytics;
        }

        public async Task<bool> TryEnqueue(Calvelix.Persistence.Contracts.VpnSessionAnalytics.AnalyticsDataDto item)
        {
            using var _ = await _lock.LockAsync();

            // With capacity 100 and 100 records stored, the item is refused. A capacity of zero or
            // less refuses every item.
            if (await GetCount() >= _capacity)
                return false;

            await _storage.AddAnalyticsData(item);
            return true;
        }

        private async Task<int> GetCount()
        {
            return await _storage.GetAnalyticsDataCount();
        }
    }
}
