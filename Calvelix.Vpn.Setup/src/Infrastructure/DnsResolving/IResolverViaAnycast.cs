/*
 * Declares an async, cancellable hostname lookup that takes a result to exclude.
 */
namespace Calvelix.Infrastructure.DnsResolving
{
    public interface IResolverViaAnycast
    {
        Task<string> WireguardAnycastResolve(string resultToExclude, string hostname, CancellationToken cancellationToken);
    }
}
