/*
 * Takes pending protection history items, writes them through the repository and publishes
 * ProtectionHistoryItemsAdded with whatever the repository returns. Items whose type is not in
 * BufferedItemTypes are persisted one at a time as soon as they arrive. Buffered types are
 * collected until a time window ends, a count is reached or an immediate item arrives. The
 * pipeline is built once in the constructor on top of a subject. Add pushes items into that
 * subject under the lock, and Dispose completes the subject and unsubscribes.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NLog;
using TelleRen.Persistence.Contracts.ProtectionHistory;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Events;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;

public class ProtectionHistoryItemBuffer : IProtectionHistoryItemBuffer
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly Subject<ProtectionHistoryPendingItem> _itemsSubject = new();
    private readonly IProtectionHistoryRepository _repository;
    private readonly IEventAggregator _eventAggregator;
    private readonly ISchedulerProvider _schedulerProvider;
    private readonly IDisposable _protectionHistoryItemStream;
    private readonly ProtectionHistoryStorageOptions _options;
    private readonly object _lock = new();
    private bool _isDisposed;

    public ProtectionHistoryItemBuffer(
        IProtectionHistoryRepository repository,
        IEventAggregator eventAggregator,
        ProtectionHistoryStorageOptions options,
        ISchedulerProvider schedulerProvider)
    {
        _repository = repository;
        _eventAggregator = eventAggregator;
        _options = options;
        _schedulerProvider = schedulerProvider;

        _protectionHistoryItemStream = SetupBuffering();
    }

    public void Dispose()
    {
        lock (_lock)
        {
            if (_isDisposed)
            {
                return;
            }
            // Completing the subject first lets the buffers flush what they hold before the
            // subscription is disposed.
            _itemsSubject?.OnCompleted();
            _protectionHistoryItemStream?.Dispose();
            _itemsSubject?.Dispose();
            _isDisposed = true;
        }
    }

    public void Add(ProtectionHistoryPendingItem item)
    {
        if (item is null)
        {
            return;
        }

        if (_isDisposed)
        {
            return;
        }

        // The lock serialises OnNext calls, because Rx operators expect notifications one at a
        // time. Exceptions raised inside the pipeline are logged here rather than reaching the
        // caller.
        lock (_lock)
        {
            try
            {
                _itemsSubject.OnNext(item);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error adding item to buffer");
            }
        }
    }

    private IDisposable SetupBuffering()
    {
        var immediateItems = GetImmediateItems();
        var bufferedItems = GetBufferedItems();
        // Both buffering strategies read from the same published stream, so they see identical
        // items.
        var bufferedByTimeOrCount = CreateTimeAndCountBuffering(bufferedItems);
        var bufferedByTrigger = CreateTriggerBuffering(bufferedItems, immediateItems);
        var bufferedByPriority = CreatePriorityBuffering(bufferedByTimeOrCount, bufferedByTrigger);
        
        // Immediate items are wrapped as one-item batches so that a single handler persists both
        // kinds.
        return immediateItems
            .Select(item => new List<ProtectionHistoryPendingItem>
            {
                item
            })
            .Merge(bufferedByPriority)
            .SubscribeSafeAsync(PersistItemsBatch);
    }
    
    /// <summary>
    /// Exceptions are logged and swallowed so that one failed write does not end the subscription.
    /// The event is published only when the repository returns items.
    /// </summary>
    private async Task PersistItemsBatch(IList<ProtectionHistoryPendingItem> items)
    {
        try
        {
            _logger.Info($"Persisting {items.Count} protection history items");
            var result = await _repository.AddProtectionHistoryItems(items);
            if (!result.Any())
            {
                return;
            }

            await _eventAggregator.PublishAsync(new ProtectionHistoryItemsAdded
            {
                Items = result
            }, CancellationToken.None);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Error in persist items batch operation");
        }
    }

    private static IObservable<IList<ProtectionHistoryPendingItem>> CreatePriorityBuffering(
        IObservable<IList<ProtectionHistoryPendingItem>> bufferedByTimeOrCount,
        IObservable<IList<ProtectionHistoryPendingItem>> bufferedByTrigger)
    {
        var batchReceived = false;
        // Amb follows whichever source yields a batch first, and Take(1) ends that round. Both
        // buffers hold the same items collected since the round began, so discarding the loser
        // loses nothing. DoWhile resubscribes to both only when the round produced a batch. After
        // Dispose, one final flush repeats once, the completed subject then yields nothing, and
        // the loop stops.
        return bufferedByTimeOrCount
            .Amb(bufferedByTrigger)
            .Take(1)
            .Do(_ => batchReceived = true)
            .DoWhile(() =>
            {
                var repeat = batchReceived;
                batchReceived = false;
                return repeat;
            });
    }

    /// <summary>
    /// An immediate item closes the current trigger buffer. When nothing was buffered, the
    /// resulting empty list is dropped.
    /// </summary>
    private static IObservable<IList<ProtectionHistoryPendingItem>> CreateTriggerBuffering(
        IObservable<ProtectionHistoryPendingItem> bufferedItems,
        IObservable<ProtectionHistoryPendingItem> immediateItems) =>
        bufferedItems
            .Buffer(CreateImmediateItemTrigger(immediateItems))
            .Where(buffer => buffer.Count > 0);

    private static IObservable<Unit> CreateImmediateItemTrigger(
        IObservable<ProtectionHistoryPendingItem> immediateItems) =>
        immediateItems
            .Select(_ => Unit.Default);

    /// <summary>
    /// A buffer closes at the interval or at the count, whichever comes first. Empty windows are
    /// dropped so they do not win the Amb race.
    /// </summary>
    private IObservable<IList<ProtectionHistoryPendingItem>> CreateTimeAndCountBuffering(
        IObservable<ProtectionHistoryPendingItem> bufferedItems) =>
        bufferedItems
            .Buffer(_options.AddItemSubjectBufferInterval, _options.AddItemSubjectBufferCount, _schedulerProvider.GetForTimeBaseOperations())
            .Where(buffer => buffer.Count > 0);

    /// <summary>
    /// Publish with RefCount shares one subject subscription between the two buffering sources and
    /// keeps it connected while either of them is subscribed.
    /// </summary>
    private IObservable<ProtectionHistoryPendingItem> GetBufferedItems() =>
        _itemsSubject
            .Where(item => _options.BufferedItemTypes.Contains(item.Type))
            .Publish()
            .RefCount();

    private IObservable<ProtectionHistoryPendingItem> GetImmediateItems() =>
        _itemsSubject
            .Where(item => !_options.BufferedItemTypes.Contains(item.Type));
}
