using System.Collections.Concurrent;
using System.Reactive.Concurrency;
using Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.Reactive.Scheduling;
using TelleRen.Persistence.Contracts.ProtectionHistory;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Xunit;

namespace Calvelix.AntivirusService.Tests;

/// <summary>
/// Buffered types (here WebsiteBlocked) are stored in batches of two or when an item of another
/// type arrives; the other types are stored at once.
/// </summary>
public class ProtectionHistoryBufferTests
{
    private readonly BatchRecorder _repository = new();

    [Fact]
    public void Buffered_items_are_stored_by_count_after_a_triggered_flush_and_on_dispose()
    {
        // With a one-hour interval, only the count of two, another type's arrival or Dispose can
        // close a batch during the test.
        var buffer = new ProtectionHistoryItemBuffer(_repository, new EventAggregator(), new ProtectionHistoryStorageOptions
        {
            BufferedItemTypes = [ProtectionHistoryItemType.WebsiteBlocked],
            AddItemSubjectBufferInterval = TimeSpan.FromHours(1),
            AddItemSubjectBufferCount = 2
        }, new DefaultSchedulers());

        buffer.Add(Item(ProtectionHistoryItemType.WebsiteBlocked));
        // The ScanCompleted item flushes the pending WebsiteBlocked as a batch of one and is
        // stored on its own: batches 1 and 1.
        buffer.Add(Item(ProtectionHistoryItemType.ScanCompleted));
        WaitForBatches(2);

        buffer.Add(Item(ProtectionHistoryItemType.WebsiteBlocked));
        // Two buffered items reach the count, so the third batch holds 2.
        buffer.Add(Item(ProtectionHistoryItemType.WebsiteBlocked));
        WaitForBatches(3);

        buffer.Add(Item(ProtectionHistoryItemType.WebsiteBlocked));
        // Dispose stores the one pending item as the fourth batch.
        buffer.Dispose();
        WaitForBatches(4);

        Assert.Equal(new[] { 1, 1, 2, 1 }, _repository.Batches.Select(b => b.Count));
    }

    /// <summary>
    /// Batches are written on scheduler threads, so the test polls for up to five seconds, and the
    /// message tells how many arrived.
    /// </summary>
    private void WaitForBatches(int count) =>
        Assert.True(SpinWait.SpinUntil(() => _repository.Batches.Count >= count, TimeSpan.FromSeconds(5)),
            $"{_repository.Batches.Count} of {count} batches stored");

    private static ProtectionHistoryPendingItem Item(ProtectionHistoryItemType type) => new() { Type = type, Time = DateTime.UtcNow };

    private sealed class DefaultSchedulers : ISchedulerProvider
    {
        public IScheduler GetForTimeBaseOperations() => Scheduler.Default;
    }

    private sealed class BatchRecorder : IProtectionHistoryRepository
    {
        /// <summary>
        /// A ConcurrentQueue, since batches are added off the test thread while the test reads
        /// Count.
        /// </summary>
        public ConcurrentQueue<List<ProtectionHistoryPendingItem>> Batches { get; } = new();

        public Task<List<ProtectionHistoryItem>> AddProtectionHistoryItems(IEnumerable<ProtectionHistoryPendingItem> items)
        {
            // ToList copies the items as they are at the call.
            Batches.Enqueue(items.ToList());
            return Task.FromResult(new List<ProtectionHistoryItem>());
        }

        /// <summary>
        /// The remaining members throw, so a call to any of them fails the test.
        /// </summary>
        public Task<List<ProtectionHistoryItem>> GetProtectionHistoryItems() => throw new NotSupportedException();
        public Task<List<ProtectionHistoryItem>> GetProtectionHistoryItems(int count) => throw new NotSupportedException();
        public Task<List<ProtectionHistoryItem>> GetProtectionHistoryItemsFrom(long itemId, int count) => throw new NotSupportedException();
        public Task<List<ProtectionHistoryItem>> GetAllProtectionHistoryItems() => throw new NotSupportedException();
        public Task<int> GetProtectionHistoryItemsCount() => throw new NotSupportedException();
        public Task ClearProtectionHistoryItems() => throw new NotSupportedException();
        public Task<List<long>> GetOlderThanDateItemIds(DateTime olderThanDate) => throw new NotSupportedException();
        public Task<List<long>> GetExcessItemIds(int itemLimit, int batchSize) => throw new NotSupportedException();
        public Task RemoveProtectionHistoryItems(List<long> itemIds) => throw new NotSupportedException();
    }
}
