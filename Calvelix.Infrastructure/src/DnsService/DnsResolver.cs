using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Dns;
using Calvelix.API.DnsResolving;
using NLog;

namespace Calvelix.Infrastructure.DnsService
{
    /// <summary>
    /// Turns a hostname into a list of IP strings in stages. A literal IP is returned as is, then
    /// the in-memory cache is checked. Next the factory's best resolver for the name is tried, then
    /// the factory's default resolver. If both resolvers fail, a DnsResolutionError event is
    /// published on the UI thread and the last exception is rethrown. Only results from the best
    /// resolver are added to the cache, and ClearCache empties it.
    /// </summary>
    public class DnsResolver : IDnsResolver
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IResolverFactory _resolverFactory;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// One entry per hostname and address pair. Entries are only appended, by LogResolvedPair,
        /// and are only dropped all at once, by ClearCache.
        /// </summary>
        private List<CachedDomain> _cachedDomains = new List<CachedDomain>();

        public DnsResolver(IResolverFactory resolverFactory, IEventAggregator eventAggregator)
        {
            _resolverFactory = resolverFactory;
            _eventAggregator = eventAggregator;
        }
        
        public async Task<List<string>> ResolveMany(string hostname, bool useCache = true, CancellationToken cancellationToken = default)
        {
            if (IsHostnameAlreadyIp(hostname))
            {
                return new() { hostname };
            }

            var cachedDomainIps = _cachedDomains
                .Where(cachedDomain => cachedDomain.IsHostnameEqual(hostname))
                .Select(cachedDomain => cachedDomain.Ip).ToList();
            
            // With useCache false the cache is bypassed for reading, but a successful
            // best-resolver result is still appended to it.
            if (cachedDomainIps.Any() && useCache)
            {
                _logger.Info($"Got resolved '{hostname}' from cache.");
                return cachedDomainIps;
            }
            
            Exception resolveException = new ExternalAPIException(ExternalAPI.DNS_ERROR);		
            // Declared outside the try so that its name can be reported in the error event after
            // the fallback also fails. It stays null if the factory call threw, and the event then
            // gets an empty server name.
            Resolver resolver = null;
            try
            {
                resolver = await _resolverFactory.GetBestResolverForDomainName(hostname);
                _logger.Info($"{hostname} was resolved using {resolver?.GetName()} resolver.");
            
                var hostEntry = await resolver.GetHostEntryAsync(hostname);
                // A null host entry or address list becomes a DNS_ERROR exception, which the catch
                // below turns into a fallback to the default resolver.
                var ips = hostEntry?.AddressList?.Select(x => x.ToString()).ToList()
                    ?? throw new ExternalAPIException(ExternalAPI.DNS_ERROR);
                // Besides logging, this call fills the cache, and it is the only path that does.
                LogResolvedPair(hostname, ips);
                return ips;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Can't resolve '{hostname}'");
                resolveException = ex;
            }
            
            try
            {			
                // Fallback path: the addresses found here are returned but never cached, so the
                // next call retries the best resolver.
                var defaultResolver = _resolverFactory.GetDefaultResolver();
                var hostEntry = await defaultResolver.GetHostEntryAsync(hostname);
                var ips = hostEntry?.AddressList?.Select(x => x.ToString()).ToList()
                    ?? throw new ExternalAPIException(ExternalAPI.DNS_ERROR);
                _logger.Warn($"[BACKUP] '{hostname}' using default resolver resolved to '{ips}'");
                return ips;
            }
            catch (Exception ex)
            {
                // A second failure replaces the first exception, so the parsed error and the
                // thrown exception describe the default resolver's failure.
                resolveException = ex;
                _logger.Error(ex, $"Can't resolve '{hostname}'");
            }

            // The server name in the event is the best resolver's name, even when the error came
            // from the default resolver.
            var taskToWait = SendDnsResolutionErrorEvent(
                DnsErrorParser.Parse(resolveException),
                hostname,
                resolver?.GetName() ?? string.Empty);
            // Publishing is awaited before throwing, so subscribers receive the event before the
            // caller sees the exception.
            await taskToWait;
            throw resolveException;
        }
        
        private static bool IsHostnameAlreadyIp(string hostname)
        {
            return IPAddress.TryParse(hostname, out _);
        }

        public void ClearCache()
        {
            // Assigns a new list instead of clearing the old one.
            _cachedDomains = new List<CachedDomain>();
        }
        
        /// <summary>
        /// Each address is cached as a separate pair. Only null-reference and index errors are
        /// caught and logged, so any other exception propagates to ResolveMany's catch.
        /// </summary>
        private void LogResolvedPair(string hostname, List<string> ips)
        {
            try
            {
                foreach (var ip in ips)
                {
                    _cachedDomains.Add(new(hostname, ip));
                    _logger.Info($"'{hostname}' resolved to '{ip}'");
                }
            }
            catch (Exception ex) when (ex is NullReferenceException or IndexOutOfRangeException)
            {
                _logger.Error(ex, $"Something went wrong.");
            }
        }

        private async Task SendDnsResolutionErrorEvent(DnsError error, string hostname, string dnsServer)
        {
            // The transport reported with every resolution error is always "udp".
            await _eventAggregator.PublishOnUIThreadAsync(
                new DnsResolutionError(
                    error,
                    hostname,
                    "udp",
                    dnsServer
                ));
        }
    }
}
