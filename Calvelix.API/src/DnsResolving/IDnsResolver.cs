/*
 * Contract for resolving one hostname into a list of string results, with a cache that can be
 * bypassed or cleared.
 */
namespace Calvelix.API.DnsResolving;

public interface IDnsResolver
{
	void ClearCache();

	Task<List<string>> ResolveMany(
		string hostname,
		bool useCache = true,
		CancellationToken cancellationToken = default);
}
