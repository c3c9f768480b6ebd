/*
 * Reports the number of stored protection history items to analytics as a coarse range instead of
 * the exact count. When MediatR delivers a SendProtectionHistoryItemCountAnalyticsCommand, Handle
 * reads the count from the repository. GetItemCountRange turns the count into a bucket label, and
 * the analytics logger records that label as the ItemCount property of one event.
 */
using MediatR;

using TelleRen.Persistence.Contracts.ProtectionHistory;

using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Commands.Handlers;

public class ProtectionHistoryAnalyticsCommandHandler : IRequestHandler<SendProtectionHistoryItemCountAnalyticsCommand>
{
    private readonly IProtectionHistoryRepository _protectionHistoryRepository;
    private readonly IAnalyticsLogger _analyticsLogger;

    public ProtectionHistoryAnalyticsCommandHandler(IProtectionHistoryRepository protectionHistoryRepository, IAnalyticsLogger analyticsLogger)
    {
        _protectionHistoryRepository = protectionHistoryRepository;
        _analyticsLogger = analyticsLogger;
    }

    public async Task Handle(SendProtectionHistoryItemCountAnalyticsCommand request, CancellationToken cancellationToken)
    {
        // The cancellation token is not passed on, so the count query runs to completion once it
        // has started.
        var itemCount = await _protectionHistoryRepository.GetProtectionHistoryItemsCount();

        _analyticsLogger.Event("Av_ProtectionHistory_ItemCount", new PropertyDictionary
        {
            { "ItemCount", GetItemCountRange(itemCount) },
        });
    }

    private static string GetItemCountRange(int itemCount)
    {
        // Arms are tried top to bottom, so each upper bound is exclusive: 499 gives "0-500", 500
        // gives "500-1k", 49999 gives "20k-50k" and 50000 gives "50k+"; a negative count falls
        // into "0-500".
        return itemCount switch
        {
            < 500 => "0-500",
            < 1000 => "500-1k",
            < 2000 => "1k-2k",
            < 5000 => "2k-5k",
            < 10000 => "5k-10k",
            < 20000 => "10k-20k",
            < 50000 => "20k-50k",
            _ => "50k+",
        };
    }
}
