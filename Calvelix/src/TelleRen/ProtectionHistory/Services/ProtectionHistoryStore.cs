/*
 * Keeps a client-side cache of protection history entries as view models, sorted by Id from
 * highest to lowest, in step with the antivirus service. Items arrive in three ways: a full reload
 * when the service becomes available or the mode changes, paging onward from the last cached key,
 * and add or remove events pushed by the service. After every change the total count is fetched
 * again from the client before ProtectionHistoryChanged is published. Subscribers therefore read
 * the items and the total after both have been updated. The mode, which persists across calls,
 * decides the fetch size and whether the cache is capped.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Events;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using TelleRen.ProtectionHistory.Mappers;
using TelleRen.ProtectionHistory.Messages;
using TelleRen.ProtectionHistory.Models;
using TelleRen.ProtectionHistory.Options;
using TelleRen.ProtectionHistory.ViewModels;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.DataStructures;

namespace TelleRen.ProtectionHistory.Services
{
    public class ProtectionHistoryStore : IProtectionHistoryStore,
        IHandle<AntivirusServiceAvailabilityChanged>,
        IHandle<ProtectionHistoryItemsAdded>,
        IHandle<ProtectionHistoryItemsRemoved>
    {
        private readonly IProtectionHistoryClient _protectionHistoryClient;
        private readonly IProtectionHistoryItemMapper _protectionHistoryItemMapper;
        private readonly IEventAggregator _eventAggregator;
        private readonly ProtectionHistoryOptions _options;
        /// <summary>
        /// Entries are keyed by the history item Id, so adding an Id that is already cached lands
        /// on the same key.
        /// </summary>
        private readonly ObservableSortedCollection<long, IProtectionHistoryItemViewModel> _protectionHistoryItems;
        /// <summary>
        /// This holds the enum's default value until SetMode is first called.
        /// </summary>
        private ProtectionHistoryMode _mode;

        public ProtectionHistoryStore(
            IProtectionHistoryClient protectionHistoryClient,
            IProtectionHistoryItemMapper protectionHistoryItemMapper,
            ProtectionHistoryOptions options,
            IEventAggregator eventAggregator)
        {
            _protectionHistoryClient = protectionHistoryClient;
            _protectionHistoryItemMapper = protectionHistoryItemMapper;
            _eventAggregator = eventAggregator;
            _options = options;
            // The reversed comparer sorts keys in descending order. For example, Ids 3, 7 and 5
            // are held as 7, 5, 3.
            _protectionHistoryItems = new ObservableSortedCollection<long, IProtectionHistoryItemViewModel>(
                Comparer<long>.Create((a, b) => b.CompareTo(a))
            );
        }

        public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // If the service becomes unavailable, nothing happens and the cached items stay as
            // they are.
            if (message.IsAvailable)
            {
                await LoadProtectionHistoryItems();
            }
        }

        /// <summary>
        /// Pushed items are merged into the cache rather than replacing it, so pages that were
        /// already loaded are kept.
        /// </summary>
        public async Task HandleAsync(ProtectionHistoryItemsAdded message, CancellationToken cancellationToken)
        {
            await AddProtectionHistoryItemsAndNotify(message.Items);
        }

        public async Task HandleAsync(ProtectionHistoryItemsRemoved message, CancellationToken cancellationToken)
        {
            // Removal is by key. The total is then fetched again rather than decremented locally.
            _protectionHistoryItems.RemoveItems(message.Ids);

            await UpdateCountAndNotifyChanges();
        }

        public IEnumerable<IProtectionHistoryItemViewModel> ProtectionHistoryItems => _protectionHistoryItems;

        public int TotalProtectionHistoryItemsCount { get; private set; }

        /// <summary>
        /// Count() enumerates the whole cache on each call. For example, 20 cached items against a
        /// total of 45 gives false.
        /// </summary>
        public bool AreAllItemsLoaded => ProtectionHistoryItems.Count() == TotalProtectionHistoryItemsCount;

        public async Task LoadProtectionHistoryItems()
        {
            // Preview mode fetches PreviewItemCapacity items, and every other mode fetches
            // InitialPageSize items.
            int capacity = _mode == ProtectionHistoryMode.Preview ? _options.PreviewItemCapacity : _options.InitialPageSize;
            // The inner await yields the client's result, and the outer await waits for the
            // replace-and-notify handler passed to OnSuccessAsync.
            await (await _protectionHistoryClient.GetProtectionHistoryItems(capacity))
                .OnSuccessAsync(r => ReplaceProtectionHistoryItemsAndNotify(r.Items));
        }

        public async Task SetMode(ProtectionHistoryMode mode)
        {
            _mode = mode;
            // The cap is applied before reloading so that the reloaded items fit it. Passing null
            // removes the cap for any mode other than Preview.
            _protectionHistoryItems.SetCapacityLimit(mode == ProtectionHistoryMode.Preview ? _options.PreviewItemCapacity : null);

            await LoadProtectionHistoryItems();
        }

        public async Task LoadMoreItems()
        {
            // Under the descending comparer, the last item has the smallest cached Id, and the
            // next page is requested from that key.
            var lastItem = _protectionHistoryItems.LastItemOrDefault();
            // Paging uses PageSize, which is separate from the InitialPageSize used for the first
            // load.
            await (await _protectionHistoryClient.GetProtectionHistoryItemsFrom(lastItem.Key, _options.PageSize))
                .OnSuccessAsync(r => AddProtectionHistoryItemsAndNotify(r.Items));
        }

        private async Task AddProtectionHistoryItemsAndNotify(IEnumerable<ProtectionHistoryItem> items)
        {
            AddProtectionHistoryItems(items);
            await UpdateCountAndNotifyChanges();
        }

        private async Task ReplaceProtectionHistoryItemsAndNotify(IEnumerable<ProtectionHistoryItem> items)
        {
            ReplaceProtectionHistoryItems(items);
            await UpdateCountAndNotifyChanges();
        }

        /// <summary>
        /// The count is updated before the notification so that handlers of
        /// ProtectionHistoryChanged see a total that matches the cache.
        /// </summary>
        private async Task UpdateCountAndNotifyChanges()
        {
            await UpdateTotalItemCount();
            await NotifyProtectionHistoryChanged();
        }

        private async Task UpdateTotalItemCount()
        {
            (await _protectionHistoryClient.GetProtectionHistoryItemsCount())
                .OnSuccess(a => TotalProtectionHistoryItemsCount = a);
        }

        private async Task NotifyProtectionHistoryChanged()
        {
            // Publishing on the UI thread means subscribers run there and can update bound view
            // models directly.
            await _eventAggregator.PublishOnUIThreadAsync(new ProtectionHistoryChanged());
        }

        private void AddProtectionHistoryItems(IEnumerable<ProtectionHistoryItem> items)
        {
            var keyValuePairs = MapItemsToKeyValuePairs(items);
            _protectionHistoryItems.AddItems(keyValuePairs);
        }

        private void ReplaceProtectionHistoryItems(IEnumerable<ProtectionHistoryItem> items)
        {
            var keyValuePairs = MapItemsToKeyValuePairs(items);
            // ReplaceItems swaps the whole contents, unlike AddItems. This lets a reload drop
            // entries the service no longer returns.
            _protectionHistoryItems.ReplaceItems(keyValuePairs);
        }

        /// <summary>
        /// Select is lazy, so the mapper runs only when the sorted collection enumerates the pairs.
        /// </summary>
        private IEnumerable<KeyValuePair<long, IProtectionHistoryItemViewModel>> MapItemsToKeyValuePairs(IEnumerable<ProtectionHistoryItem> items)
        {
            return items.Select(i => new KeyValuePair<long, IProtectionHistoryItemViewModel>(i.Id,
                _protectionHistoryItemMapper.MapToViewModel(i)));
        }
    }
}
