/*
 * Turns a location or hostname into an IP address string, preferring addresses already stored on
 * the location. Lookups go to the DoH resolver first and fall back to the system DNS resolver when
 * DoH returns nothing. Each attempt is repeated through Retry, and an empty list is the final
 * result when every attempt fails. ResolveHostname picks one of the returned addresses at random.
 */
using Calvelix.API.DnsResolving;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows.Analytics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Infrastructure.DnsService;

public class HostnameResolver : IHostnameResolver
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IDnsResolver _dnsResolver;
    private readonly IDohResolver _dohResolver;
    private readonly IRestrictedModeState _restrictedModeState;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly DnsResolveOptions _options;

    public HostnameResolver(
        IDnsResolver dnsResolver,
        IDohResolver dohResolver,
        IRestrictedModeState restrictedModeState,
        IAnalyticsLogger analyticsLogger, DnsResolveOptions options)
    {
        _dnsResolver = dnsResolver;
        _dohResolver = dohResolver;
        _restrictedModeState = restrictedModeState;
        _analyticsLogger = analyticsLogger;
        _options = options;
    }
    public async Task<string> Resolve(Location location)
    {
        var ip = CheckForConnectionIpsOrResolvedIp(location);
        if (!string.IsNullOrEmpty(ip))
        {
            return ip;
        }

        // A transit location's connection name takes precedence over the location's own connection
        // name.
        var connectionName = location.TransitLocation.HasValue
            ? location.TransitLocation.Value.ConnectionName
            : location.ConnectionName;

        // Uses the configured retry count and bypasses both resolvers' caches.
        return await ResolveHostname(connectionName, _options.ResolveRetryCount, null, false);
    }

    public async Task<string> ResolveHostname(string hostname, int timesToRetry = 1, int? timeoutBetweenRetriesInMilliseconds = null, bool useCache = true)
    {
        var ips = await ResolveHostnames(hostname, timesToRetry, timeoutBetweenRetriesInMilliseconds, useCache);
        if (ips == null || ips.Count == 0)
        {
            return string.Empty;
        }

        // Picking at random spreads connections over all returned addresses; for three addresses
        // Next(3) yields index 0, 1 or 2.
        var randomIpIndex = new Random().Next(ips.Count);
        var ipToOpen = ips[randomIpIndex];
        return string.IsNullOrEmpty(ipToOpen) ? string.Empty : ipToOpen;
    }

    public async Task<List<string>> ResolveHostnames(string hostname, int timesToRetry = 1, int? timeoutBetweenRetriesInMilliseconds = null, bool useCache = true)
    {
        // When no interval is given, the configured DefaultResolveRetryInterval is used in
        // milliseconds, and FallbackIfAllRetriesFail turns exhausted retries into an empty list.
        return await new Retry<List<string>>(timesToRetry, timeoutBetweenRetriesInMilliseconds ?? (int)_options.DefaultResolveRetryInterval.TotalMilliseconds,
            e => e != null, (_, message) => _logger.Error(CultureInfo.InvariantCulture, message, "Failed to resolve IP."),
            async () =>
            {
                var answer = await _dohResolver.ResolveMany(hostname, CancellationToken.None, "A", false, useCache);
                if (answer != null && answer.Any())
                {
                    return answer;
                }

                // An empty DoH result clears the DoH cache before the system resolver is asked; if
                // the system resolver throws, its cache is cleared too and the exception is
                // rethrown to Retry.
                try
                {
                    _dohResolver.ClearCache();
                    return await _dnsResolver.ResolveMany(hostname, useCache, CancellationToken.None);
                }
                catch (Exception)
                {
                    _dnsResolver.ClearCache();
                    throw;
                }
            }).FallbackIfAllRetriesFail(new List<string>());
    }

    public string CheckForConnectionIpsOrResolvedIp(Location location)
    {
        // In restricted mode any listed connection IP beats the resolved IP, and SmartDns
        // locations also use their first connection IP; otherwise a null or empty ResolvedIp comes
        // back as an empty string.
        if (_restrictedModeState.IsRestricted && location.ConnectionIps.Any())
        {
            return location.ConnectionIps.FirstOrDefault();
        }

        if (location.Type == LocationType.SmartDns && location.ConnectionIps.Any())
        {
            return location.ConnectionIps[0];
        }

        if (string.IsNullOrEmpty(location.ResolvedIp))
        {
            return string.Empty;
        }

        return location.ResolvedIp;
    }
}
