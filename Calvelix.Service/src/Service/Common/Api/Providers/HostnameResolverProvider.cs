/*
 * Adapts the infrastructure hostname resolver to the API-layer interface, passing the hostname and
 * cache flag straight through.
 */
using Calvelix.API.Providers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;

namespace Calvelix.Service.Common.Api.Providers;

public class HostnameResolverProvider : IHostnameResolverProvider
{
	private readonly IHostnameResolver _hostnameResolver;

	public HostnameResolverProvider( IHostnameResolver hostnameResolver )
	{
		_hostnameResolver = hostnameResolver;
	}

	/// <summary>
	/// useCache defaults to true, so a caller that wants a fresh lookup must pass false explicitly.
	/// </summary>
	public async Task<string> ResolveHostname( string hostname, bool useCache = true ) =>
		await _hostnameResolver.ResolveHostname( hostname, useCache );
}
