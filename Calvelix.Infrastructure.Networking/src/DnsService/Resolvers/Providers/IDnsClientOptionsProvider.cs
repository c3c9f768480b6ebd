/*
 * Builds DnsClient LookupClientOptions from a cache flag and per-try timeout; an overload also
 * takes server addresses.
 */
using System;
using System.Net;
using DnsClient;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers.Providers
{
    public interface IDnsClientOptionsProvider
    {
        LookupClientOptions GetOptions(bool useCache, TimeSpan timeoutPerTry);

        LookupClientOptions GetOptions(IPAddress[] serverIpAddresses, bool useCache, TimeSpan timeoutPerTry);
    }
}
