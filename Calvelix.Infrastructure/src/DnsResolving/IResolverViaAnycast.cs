/*
 * Contract for a cancellable async hostname resolve that is given a result to exclude and returns
 * a string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.DnsResolving
{
    public interface IResolverViaAnycast
    {
        Task<string> WireguardAnycastResolve(string resultToExclude, string hostname, CancellationToken cancellationToken);
    }
}
