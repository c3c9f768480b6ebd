/*
 * Builds DnsClient lookup options for either the system's name servers or an explicit server list.
 * Both overloads share one set of settings.
 */
using DnsClient;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using System;
using System.Net;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers.Providers;

public class DnsClientOptionsProvider : IDnsClientOptionsProvider
{
    private readonly DnsResolveOptions _options;

    public DnsClientOptionsProvider(DnsResolveOptions options)
    {
        _options = options;
    }

    public LookupClientOptions GetOptions(bool useCache, TimeSpan timeoutPerTry)
    {
        return UpdateOptions(new LookupClientOptions(), useCache, timeoutPerTry);
    }

    public LookupClientOptions GetOptions(IPAddress[] serverIpAddresses, bool useCache, TimeSpan timeoutPerTry)
    {
        return UpdateOptions(new LookupClientOptions(serverIpAddresses), useCache, timeoutPerTry);
    }

    /// <summary>
    /// Mutates and returns the same instance. Failed lookups are never cached, and cached entries
    /// live between the configured minimum and maximum expiration.
    /// </summary>
    private LookupClientOptions UpdateOptions(LookupClientOptions options, bool useCache, TimeSpan timeoutPerTry)
    {
        options.UseTcpFallback = true;
        // Servers are queried in the given order instead of at random.
        options.UseRandomNameServer = false;
        options.UseCache = useCache;
        options.MinimumCacheTimeout = _options.DnsCacheExpirationMin;
        options.MaximumCacheTimeout = _options.DnsCacheExpirationMax;
        options.CacheFailedResults = false;
        options.Timeout = timeoutPerTry;
        // With zero retries, each lookup gets a single try bounded by timeoutPerTry. Any further
        // tries must come from the caller, such as HostnameResolver's retry policy.
        options.Retries = 0;
        return options;
    }
}
