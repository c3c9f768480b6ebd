/*
 * Picks the address used to connect to a location. Stored connection IPs come first, in restricted
 * mode or for dedicated-IP locations; next comes an IP already resolved on the location. A
 * hostname goes to the DNS resolver only when neither gives a value. Manual locations skip the
 * stored data: a host that is already an IP is used as it is, and any other host is resolved.
 */
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.VPN.Resolvers
{
    public class LocationResolver : ILocationResolver
    {
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly IHostnameResolver _hostnameResolver;

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public LocationResolver(IRestrictedModeState restrictedModeState, IHostnameResolver hostnameResolver)
        {
            _restrictedModeState = restrictedModeState;
            _hostnameResolver = hostnameResolver;
        }

        public async Task<string> Resolve(Location location)
        {
            var resolvedAddress = CheckForConnectionIpsOrResolvedIp(location);

            if (string.IsNullOrEmpty(resolvedAddress) == false)
            {
                return resolvedAddress;
            }

            // For a location with a transit location, the transit location's connection name is
            // resolved instead of the location's own.
            var hostname = location.TransitLocation.HasValue
                ? location.TransitLocation.Value.ConnectionName
                : location.ConnectionName;

            _logger.Info($"Resolving {hostname ?? "NULL"}");
            return await _hostnameResolver.ResolveHostname(hostname);
        }

        public async Task<string> Resolve(ManualLocation location)
        {
            return location.Host.IsIpAddress()
                ? location.Host
                : await _hostnameResolver.ResolveHostname(location.Host);
        }

        private string CheckForConnectionIpsOrResolvedIp(Location location)
        {
            if (_restrictedModeState.IsDefaultDomainBlocked
                && location.ConnectionIps.Any(x => x.IsIpAddress()))
            {
                _logger.Info("Returning ip from connection ips, due to restricted mode");
                return location.ConnectionIps.First(x => x.IsIpAddress());
            }

            if (location.Type == LocationType.DedicatedIp
                && location.ConnectionIps.Any(x => x.IsIpAddress()))
            {
                _logger.Info("Returning ip from connection ips, for dedicated ip");
                return location.ConnectionIps.First(x => x.IsIpAddress());
            }

            if (string.IsNullOrEmpty(location.ResolvedIp) == false)
            {
                _logger.Info("Returning resolved ip from location");
                return location.ResolvedIp;
            }

            // Resolve treats this empty string as the signal to fall back to a DNS lookup.
            _logger.Info("Returning empty ip");
            return string.Empty;
        }
    }
}
