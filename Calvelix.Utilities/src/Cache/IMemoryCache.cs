namespace Calvelix.Utilities.Cache;

/// <summary>
/// A memory cache of its own for each consumer T, so that consumers sharing the inner cache
/// cannot read each other's keys.
/// </summary>
public interface IMemoryCache<T> : Microsoft.Extensions.Caching.Memory.IMemoryCache
    where T : class
{
}
