using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.DnsResolving;

public class ResolverViaAnycast : IResolverViaAnycast
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    public async Task<string> WireguardAnycastResolve(string resultToExclude, string hostname, CancellationToken cancellationToken)
    {
        var ipAddressList = (await System.Net.Dns.GetHostEntryAsync(hostname)).AddressList;
        // The exclusion is an exact ordinal match against each address's string form, so one
        // excluded value removes every matching entry.
        var filteredIps = ipAddressList.Where(a => !resultToExclude.Equals(a.ToString(), StringComparison.Ordinal)).ToList();
        // The log line lists all addresses, including the excluded one.
        _logger.Warn($"Ips for {hostname}: {string.Join(",", ipAddressList.Select(x => x.ToString()))}. Excluding {resultToExclude}.");
        // When TryGetRandom yields an address, its text is returned; otherwise the result is an
        // empty string rather than an exception.
        return filteredIps.TryGetRandom(out var resultIp) ? resultIp.ToString() : "";
    }
}
