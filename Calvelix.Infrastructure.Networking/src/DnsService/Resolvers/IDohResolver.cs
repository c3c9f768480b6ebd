/*
 * Contract for looking up one hostname as a single string or a list. The record type is passed as
 * text and defaults to "A", with flags for a connection-close header and caching.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public interface IDohResolver
{
    Task<string> Resolve(string hostname, CancellationToken cancellationToken, string requestType = "A", bool connectionCloseHeader = false, bool useCache = true);

    Task<List<string>> ResolveMany(string hostname, CancellationToken cancellationToken, string requestType = "A", bool connectionCloseHeader = false, bool useCache = true);
}
