/*
 * Resolves a hostname against one fixed server with caching off, drops one given result, and
 * returns one of the remaining addresses.
 */
using Calvelix.Infrastructure.Networking.DnsService.Exceptions;
using Calvelix.Utilities;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Networking.DnsService.Models;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public class ResolverViaAnycast : IResolverViaAnycast
{
    private readonly IDnsResolver _dnsResolver;
    private static readonly IPAddress _serverAddress = IPAddress.Parse("172.16.0.36");

    public ResolverViaAnycast(IDnsResolver dnsResolver)
    {
        _dnsResolver = dnsResolver;
    }

    public async Task<string> Resolve(string resultToExclude, string hostname, CancellationToken cancellationToken)
    {
        // resultToExclude must not be null, since Equals is called on it. Matching is an exact
        // ordinal comparison with each address's string form.
        var ips = (await _dnsResolver.ResolveMany(hostname, new[] { _serverAddress },
            false, null, cancellationToken))
            .Where(ip => !resultToExclude.Equals(ip.ToString(), StringComparison.Ordinal))
            .ToList();

        // If the server returned only the excluded address or nothing, a DnsException with
        // ZeroResultsResolved is thrown instead of returning an empty value.
        if (!ips.Any())
        {
            throw new DnsException(DnsError.ZeroResultsResolved, _serverAddress.ToString(),
                "Got 0 results after exclusion");
        }

        return ips.TakeRandom();
    }
}
