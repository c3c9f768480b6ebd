using Microsoft.Extensions.Caching.Memory;
using static Calvelix.Utilities.Constants.CachingConstants;
using ICachingMemoryCache = Microsoft.Extensions.Caching.Memory.IMemoryCache;

namespace Calvelix.Utilities.Cache
{
    /// <summary>
    /// Prefixes keys with T's full name, so caches for different T can share one inner cache without
    /// collisions.
    /// </summary>
    public class KeySafeMemoryCache<T> : IMemoryCache<T>
        where T : class
    {
        private readonly ICachingMemoryCache _innerMemoryCache;

        private readonly string _typeName;

        public KeySafeMemoryCache(ICachingMemoryCache innerMemoryCache)
        {
            _innerMemoryCache = innerMemoryCache;
            _typeName = typeof(T).FullName ?? typeof(T).Name;
        }

        /// <summary>
        /// Leaves the inner cache undisposed.
        /// </summary>
        public void Dispose()
        {
        }

        public bool TryGetValue(object key, out object value)
        {
            return _innerMemoryCache.TryGetValue(CreateSafeKey(key), out value);
        }

        public ICacheEntry CreateEntry(object key)
        {
            return _innerMemoryCache.CreateEntry(CreateSafeKey(key));
        }

        public void Remove(object key)
        {
            _innerMemoryCache.Remove(CreateSafeKey(key));
        }

        /// <summary>
        /// Keys are formatted to text with T's full name, so same-named types in different
        /// namespaces do not share keys.
        /// </summary>
        private string CreateSafeKey(object key)
        {
            return string.Format(GenericMemoryCacheSafeKeyFormat, _typeName, key);
        }
    }
}
