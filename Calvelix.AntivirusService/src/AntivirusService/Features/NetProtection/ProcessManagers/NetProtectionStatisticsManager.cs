using System.Reactive.Linq;
using NLog;
using TelleRen.Core.Contracts.NetProtection.Options;
using TelleRen.Persistence.Contracts.NetProtection;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;

namespace Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;

/// <summary>
/// Counts blocked malicious websites: blocks are gathered over the observe interval, added to the
/// stored count in one write, and a statistics refresh is requested.
/// </summary>
public class NetProtectionStatisticsManager : IDisposable
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly INetProtectionStatisticsRepository _statisticsRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly IDisposable _subscription;

    public NetProtectionStatisticsManager(
        IEventAggregator eventAggregator,
        INetProtectionStatisticsRepository statisticsRepository,
        NetProtectionOptions options)
    {
        _eventAggregator = eventAggregator;
        _statisticsRepository = statisticsRepository;

        // Each DomainBlocked or WebContentBlocked counts as one block. Blocks are gathered per
        // StatisticsObserveInterval window. Example: 3 domain and 2 content blocks in one window
        // give a single write adding 5.
        _subscription = eventAggregator.Observe<DomainBlocked>().Select(_ => 1)
            .Merge(eventAggregator.Observe<WebContentBlocked>().Select(_ => 1))
            .Buffer(options.StatisticsObserveInterval)
            .Where(blocks => blocks.Count > 0)
            .SubscribeSafeAsync(blocks => AddBlockedWebsites(blocks.Count));
    }

    /// <summary>
    /// Blocks raised after disposal are not counted.
    /// </summary>
    public void Dispose() => _subscription.Dispose();

    private async Task AddBlockedWebsites(int count)
    {
        // The refresh is published only after the write succeeds. On failure the window's count is
        // logged and dropped.
        try
        {
            await _statisticsRepository.IncreaseMaliciousWebsitesBlockedCountBy(count);
            await _eventAggregator.PublishAsync(new ProtectionStatisticsRefreshRequested());
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Failed to count blocked websites");
        }
    }
}
