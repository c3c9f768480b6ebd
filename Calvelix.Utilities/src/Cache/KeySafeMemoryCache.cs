using Microsoft.Extensions.Caching.Memory;

namespace Calvelix.Utilities.Cache;

/// <summary>
/// Each key gets the full type name as a prefix, so caches for different T can share one inner cache
/// without collisions: key 42 with T named Models.User becomes "Models.User_42".
/// </summary>
public class KeySafeMemoryCache<T> : IMemoryCache<T>
    where T : class
{
    private readonly IMemoryCache _innerMemoryCache;
    private readonly string _cacheKeyPrefix;

    public KeySafeMemoryCache(IMemoryCache innerMemoryCache)
    {
        _innerMemoryCache = innerMemoryCache;
        _cacheKeyPrefix = typeof(T).FullName ?? typeof(T).Name;
    }

    /// <summary>
    /// The inner cache is left undisposed here.
    /// </summary>
    public void Dispose()
    {
    }

    public bool TryGetValue(object key, out object? value)
    {
        return _innerMemoryCache.TryGetValue(CombineKeys(key), out value);
    }

    public ICacheEntry CreateEntry(object key)
    {
        return _innerMemoryCache.CreateEntry(CombineKeys(key));
    }

    public void Remove(object key)
    {
        _innerMemoryCache.Remove(CombineKeys(key));
    }

    private string CombineKeys(object key)
    {
        return $"{_cacheKeyPrefix}_{key}";
    }
}
