/*
 * Gives the API layer hostname resolution by passing each call unchanged to the injected
 * IHostnameResolver, along with the useCache flag, which defaults to true.
 */
using Calvelix.API.Providers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;

namespace Calvelix.Common.Dns.Providers;

public class HostnameResolverProvider : IHostnameResolverProvider
{
    private readonly IHostnameResolver _hostnameResolver;

    public HostnameResolverProvider(IHostnameResolver hostnameResolver)
    {
        _hostnameResolver = hostnameResolver;
    }
    public async Task<string> ResolveHostname(string hostname, bool useCache = true)
    {
        return await _hostnameResolver.ResolveHostname(hostname, useCache);
    }
}
