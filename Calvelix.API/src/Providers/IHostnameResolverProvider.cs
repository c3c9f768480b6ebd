/*
 * Contract for resolving a hostname asynchronously; caching is on unless the caller opts out.
 */
namespace Calvelix.API.Providers
{
    public interface IHostnameResolverProvider
    {
        Task<string> ResolveHostname(string hostname, bool useCache = true);
    }
}
