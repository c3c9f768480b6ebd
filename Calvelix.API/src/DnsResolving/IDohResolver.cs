/*
 * Contract for looking up one or many answers for a hostname and record type, which defaults to
 * "A". Results may come from a cache, which can be skipped per call or cleared.
 */
namespace Calvelix.API.DnsResolving;

public interface IDohResolver
{
	Task<string> Resolve(
		string hostname,
		CancellationToken cancellationToken,
		string requestType = "A",
		bool connectionCloseHeader = false,
		bool useCache = true);

	void ClearCache();

	Task<List<string>> ResolveMany(
		string hostname,
		CancellationToken cancellationToken,
		string requestType = "A",
		bool connectionCloseHeader = false,
		bool useCache = true);
}
