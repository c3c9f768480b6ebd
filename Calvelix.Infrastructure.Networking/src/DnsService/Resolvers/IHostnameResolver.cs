/*
 * Contract for resolving a hostname to one string or to a list, with caching on by default and an
 * optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public interface IHostnameResolver
{
    Task<string> ResolveHostname(string hostname, bool useCache = true, System.Threading.CancellationToken token = default);
    Task<List<string>> ResolveHostnames(string hostname, bool useCache = true, CancellationToken token = default);
}
