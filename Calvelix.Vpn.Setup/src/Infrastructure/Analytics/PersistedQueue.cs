/*
 * Treats analytics storage as a queue with a capacity. TryEnqueue adds an item only while the
 * stored count is below the capacity. DequeueAll reads every stored item and then clears storage.
 * One lock keeps the count check and add apart from the read and delete within this instance.
 */
using System;

namespace Calvelix.Infrastructure.Analytics
{
    public class PersistedQueue
    {
        private readonly IAnalyticsDataStorage _storage;
        private readonly int _capacity;

        private readonly object _sync = new object();

        public PersistedQueue(IAnalyticsDataStorage storage, int capacity)
        {
            _storage = storage;
            _capacity = capacity;
        }

        public AnalyticsDataDto[] DequeueAll()
        {
            lock (_sync)
            {
                // An empty store returns at once without reading or deleting.
                if (Count == 0)
                {
                    return Array.Empty<AnalyticsDataDto>();
                }

                var all = _storage.GetAll();
                _storage.DeleteAll();

                return all;
            }
        }

        public bool TryEnqueue(AnalyticsDataDto item)
        {
            lock (_sync)
            {
                // With a capacity of 200 and 200 items stored, this returns false and the item is
                // not added.
                if (Count >= _capacity)
                {
                    return false;
                }

                _storage.Add(item);
                return true;
            }
        }

        private int Count => _storage.GetCount();
    }
}
