/*
 * Resolves a hostname to a string, given a result to exclude and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public interface IResolverViaAnycast
{
    Task<string> Resolve(string resultToExclude, string hostname, CancellationToken cancellationToken);
}
