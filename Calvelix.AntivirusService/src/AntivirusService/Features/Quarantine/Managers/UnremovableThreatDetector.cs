/*
 * Flags threats that return after removal or can't be removed. When a resolution of the remove
 * type finishes, names of threats that failed to resolve raise UnremovableThreatDetected at once.
 * Names of successfully removed threats are cached for the configured reappear interval. A later
 * ThreatAdded whose name is still cached raises the same event. Matching is by threat name, not
 * id, and the cache key builder is public and static.
 */
using Microsoft.Extensions.Caching.Memory;
using NLog;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.Cache;

namespace Calvelix.AntivirusService.Features.Quarantine.Managers;

public class UnremovableThreatDetector : IHandle<ThreatsResolved>, IHandle<ThreatAdded>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IMemoryCache _memoryCache;
    private readonly IThreatRepository _repository;
    private readonly IEventAggregator _eventAggregator;
    private readonly ThreatOptions _threatOptions;

    public UnremovableThreatDetector(
        IMemoryCache<UnremovableThreatDetector> memoryCache,
        IThreatRepository repository,
        ThreatOptions threatOptions,
        IEventAggregator eventAggregator)
    {
        _memoryCache = memoryCache;
        _repository = repository;
        _threatOptions = threatOptions;
        _eventAggregator = eventAggregator;
        _eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(ThreatAdded message, CancellationToken cancellationToken)
    {
        string threatName = message.Name;
        if (!IsUnremovableThreat(threatName))
        {
            return;
        }

        await PublishUnremovableThreatDetected(threatName);
    }

    public async Task HandleAsync(ThreatsResolved message, CancellationToken cancellationToken)
    {
        // Any resolve type other than Remove is ignored.
        if (message.ResolveType is not ResolveType.Remove)
        {
            return;
        }

        // Failures are handled before successes; a name found in both lists is published and also
        // cached.
        var failedToResolveThreatIds = message.FailedToResolveThreatErrors.Select(e => e.ThreatId);
        await HandleFailedToResolveThreats(failedToResolveThreatIds);
        var successfullyResolvedThreatIds = message.SuccessfullyResolvedThreatIds;
        await HandleSuccessfullyResolvedThreats(successfullyResolvedThreatIds);
    }

    /// <summary>
    /// For a threat named X, the key is "ResolvedThreatName_X"; it is public so other code can
    /// build the same key.
    /// </summary>
    public static string GetResolvedThreatNameCacheKey(string threatName) => "ResolvedThreatName_" + threatName;

    private async Task HandleFailedToResolveThreats(IEnumerable<int> failedToResolveThreatIds)
    {
        var threatNames = await GetThreatNames(failedToResolveThreatIds);
        foreach (string threatName in threatNames)
        {
            await PublishUnremovableThreatDetected(threatName);
        }
    }

    private async Task HandleSuccessfullyResolvedThreats(IEnumerable<int> successfullyResolvedThreatIds)
    {
        var threatNames = await GetThreatNames(successfullyResolvedThreatIds);
        foreach (string threatName in threatNames)
        {
            StoreResolvedThreat(threatName);
        }
    }

    private void StoreResolvedThreat(string threatName)
    {
        // Setting an existing key again restarts its expiry, so the window counts from the latest
        // successful removal of that name.
        _memoryCache.Set(GetResolvedThreatNameCacheKey(threatName), threatName, _threatOptions.UnremovableThreatReappearInterval);
    }

    private bool IsUnremovableThreat(string threatName)
    {
        // Only the key's presence matters; the cached value is not read.
        var exists = _memoryCache.TryGetValue(GetResolvedThreatNameCacheKey(threatName), out object cachedValue);
        if (!exists)
        {
            _logger.Info(threatName + " is not unremovable.");
            return false;
        }

        return true;
    }

    private async Task<IEnumerable<string>> GetThreatNames(IEnumerable<int> threatIds)
    {
        var threats = await _repository.GetThreats(threatIds);
        // Distinct makes several threats with one name produce a single event or cache entry.
        return threats.Select(t => t.Name).Distinct();
    }

    private async Task PublishUnremovableThreatDetected(string threatName)
    {
        // Handler tokens are not forwarded; every event is published with CancellationToken.None.
        await _eventAggregator.PublishAsync(new UnremovableThreatDetected(threatName), CancellationToken.None);
    }
}
