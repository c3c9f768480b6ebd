namespace Calvelix.Persistence.LiteDb.Repositories.Referral;

using Microsoft.Extensions.Caching.Memory;
using Calvelix.Persistence.Contracts.Referral;
using Calvelix.Utilities.Cache;
using System;
using System.Threading.Tasks;

public class ReferralDataRepositoryCacheDecorator(IReferralDataRepository referralDataRepository, IMemoryCache<ReferralDataRepositoryCacheDecorator> memoryCache, TimeSpan cacheDuration) : IReferralDataRepository
{
    private readonly IReferralDataRepository _referralDataRepository = referralDataRepository;
    private readonly IMemoryCache<ReferralDataRepositoryCacheDecorator> _memoryCache = memoryCache;
    private readonly TimeSpan _cacheDuration = cacheDuration;

    public async Task<ReferralData?> GetReferralData(string userId)
    {
        // First, try to get from cache
        var cacheKey = GetCacheKey(userId);
        // A hit skips the repository for up to _cacheDuration after the value was set.
        if (_memoryCache.TryGetValue(cacheKey, out object? cachedValue))
        {
            return (ReferralData?)cachedValue;
        }

        // If not found in cache, get from the underlying repository
        var referralDataFromDb = await _referralDataRepository.GetReferralData(userId);

        // Cache the result only if found
        if (referralDataFromDb != null)
        {
            // Null results are never stored, so a user without a record reaches the repository on
            // every call.
            _memoryCache.Set(cacheKey, referralDataFromDb, _cacheDuration);
        }

        return referralDataFromDb;
    }

    public async Task UpsertReferralData(string userId, Func<ReferralData, ReferralData> update)
    {
        // Upsert through the underlying repository
        await _referralDataRepository.UpsertReferralData(userId, update);

        // Remove from cache to ensure fresh data on next get
        var cacheKey = GetCacheKey(userId);
        // This runs only after the upsert completes. If the upsert throws, the old entry stays
        // cached until it expires.
        _memoryCache.Remove(cacheKey);
    }

    /// <summary>
    /// For example, "user42" becomes "ReferralData_user42".
    /// </summary>
    private static string GetCacheKey(string userId) => $"ReferralData_{userId}";
}
