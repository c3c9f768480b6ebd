/*
 * Contract for turning a Location or a hostname into one or many address strings. Each call sets
 * its retry count, an optional delay between retries, and whether to use the cache.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.API.DnsResolving;

public interface IHostnameResolver
{
	Task<string> Resolve(Location location);

	Task<string> ResolveHostname(
		string hostname,
		int timesToRetry = 1,
		int? timeoutBetweenRetriesInMilliseconds = null,
		bool useCache = true);

	Task<List<string>> ResolveHostnames(
		string hostname,
		int timesToRetry = 1,
		int? timeoutBetweenRetriesInMilliseconds = null,
		bool useCache = true);

	string CheckForConnectionIpsOrResolvedIp(Location location);
}
