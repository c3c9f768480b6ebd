/*
 * Handles three MediatR commands that clear protection history through the repository. Clearing
 * all items deletes them without publishing anything. Clearing excess or old items first fetches
 * the matching ids, removes them and then publishes ProtectionHistoryItemsRemoved with those ids.
 * The current time comes from the injected ITimeProvider.
 */
using MediatR;
using TelleRen.Persistence.Contracts.ProtectionHistory;
using Calvelix.AntivirusService.Features.ProtectionHistory.Events;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Commands.Handlers;

public class ProtectionHistoryCommandHandler : IRequestHandler<ClearAllProtectionHistoryItemsCommand>, IRequestHandler<ClearOldProtectionHistoryItemsCommand>, IRequestHandler<ClearExcessProtectionHistoryItemsCommand>
{
    private readonly IProtectionHistoryRepository _protectionHistoryRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly ITimeProvider _timeProvider;
    private readonly ProtectionHistoryOptions _options;

    public ProtectionHistoryCommandHandler(
        IProtectionHistoryRepository protectionHistoryRepository, 
        IEventAggregator eventAggregator,
        ITimeProvider timeProvider,
        ProtectionHistoryOptions options)
    {
        _protectionHistoryRepository = protectionHistoryRepository;
        _options = options;
        _eventAggregator = eventAggregator;
        _timeProvider = timeProvider;
    }

    public async Task Handle(ClearAllProtectionHistoryItemsCommand request, CancellationToken cancellationToken)
    {
        await _protectionHistoryRepository.ClearProtectionHistoryItems();
    }

    public async Task Handle(ClearExcessProtectionHistoryItemsCommand request, CancellationToken cancellationToken)
    {
        int historyItemsCount = await _protectionHistoryRepository.GetProtectionHistoryItemsCount();
        // A count equal to ItemLimit still proceeds. There is no empty-list check here, so removal
        // and the event happen even when no ids come back.
        if (historyItemsCount < _options.ItemLimit)
        {
            return;
        }

        var itemsToClear = await _protectionHistoryRepository.GetExcessItemIds(_options.ItemLimit, _options.CleanupBatchSize);

        await RemoveProtectionHistoryItems(itemsToClear);
    }

    public async Task Handle(ClearOldProtectionHistoryItemsCommand request, CancellationToken cancellationToken)
    {
        var itemsToClear = await _protectionHistoryRepository.GetOlderThanDateItemIds(GetOlderThanDate());
        if (itemsToClear.Count == 0)
        {
            return;
        }

        await RemoveProtectionHistoryItems(itemsToClear);
    }

    private async Task RemoveProtectionHistoryItems(List<long> itemsToClear)
    {
        // The removal is awaited before publishing, so subscribers only hear about ids whose
        // delete has completed.
        await _protectionHistoryRepository.RemoveProtectionHistoryItems(itemsToClear);
        await _eventAggregator.PublishAsync(new ProtectionHistoryItemsRemoved
        {
            Ids = itemsToClear
        }, CancellationToken.None);
    }

    private DateTime GetOlderThanDate()
    {
        // A retention period of 30 days gives a cutoff 30 days before the current UTC time.
        return _timeProvider.NowUtc().Subtract(_options.ProtectionHistoryRetentionPeriod);
    }
}
