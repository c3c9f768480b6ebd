/*
 * Resolves domain names to IP addresses and asks the service hub to enable IP split tunneling for
 * them, or to disable it. EnableIpSplitTunneling runs Map to resolve the domains, then sends the
 * addresses along with the interface index and gateway. Both hub calls return an integer status
 * that HandleException checks. A domain that fails to resolve is logged and dropped, while a
 * nonzero hub status is thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.DnsResolving;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Infrastructure.Features.SplitTunneling
{
    public class IpSplitTunnelingHubClient : IIpSplitTunnelingClient
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IVpnHubConnection _vpnHubConnection;
        private readonly IHostnameResolver _hostnameResolver;

        public IpSplitTunnelingHubClient(IVpnHubConnection vpnHubConnection, IHostnameResolver hostnameResolver)
        {
            _vpnHubConnection = vpnHubConnection;
            _hostnameResolver = hostnameResolver;
        }

        public async Task EnableIpSplitTunneling(string[] domains, int ipv4InterfaceIndex, string gatewayAddress)
        {
            // Resolution finishes before the hub call. Domains that fail are simply absent from
            // the array, so the hub may receive an empty array.
            string[] domainsArray = await Map(domains);
            
            HandleException(await _vpnHubConnection.IpSplitTunnelHub.Get<int>(h =>
                h.EnableIpSplitTunnel(domainsArray, ipv4InterfaceIndex, gatewayAddress)), "enable Whitelister for webpages");
        }

        public async Task DisableIpSplitTunneling()
        {
            HandleException(
                await _vpnHubConnection.IpSplitTunnelHub.Get<int>(h => h.DisableIpSplitTunnel()), "disable Whitelister for webpages");
        }
        
        /// <summary>
        /// Status 0 returns quietly. Any other value, for example 3, is logged with the verb and
        /// thrown as a HubMethodFailed DomainException carrying 3.
        /// </summary>
        private static void HandleException(int statusCode, string verb)
        {
            if (statusCode == 0)
                return;

            _logger.Error($"Couldn't {verb}. Result code: {statusCode}.");
            throw new DomainException(DomainExceptionTypes.HubMethodFailed, statusCode);
        }
        
        /// <summary>
        /// Resolves domains one at a time, in order, and appends each domain's addresses. An
        /// exception for one domain is logged as a warning, and the loop moves on so the remaining
        /// domains still resolve.
        /// </summary>
        private async Task<string[]> Map(IEnumerable<string> domains)
        {
            var ips = new List<string>();

            foreach (var domain in domains)
            {
                try
                {
                    ips.AddRange(await _hostnameResolver.ResolveHostnames(domain, 1));
                }
                catch (Exception e)
                {
                    _logger.Warn(e, "Something went wrong resolving domain name " + domain);
                }
            }

            return ips.ToArray();
        }
    }
}
