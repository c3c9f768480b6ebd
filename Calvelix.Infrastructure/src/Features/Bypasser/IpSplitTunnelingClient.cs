/*
 * Enables and disables IP split tunneling in the service. Enabling first resolves each domain to
 * addresses with the hostname resolver, then sends those addresses, the interface index and the
 * gateway over the IP split tunnel hub. Both calls go through HandleResult, which turns a failed
 * hub Result into a DomainException.
 */
namespace Calvelix.Infrastructure.Features.Bypasser
{
    using System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using Calvelix.Infrastructure.ApplicationCommunication;
    using Domain.Errors;
    using Infrastructure.Networking.DnsService.Resolvers;
    using Domain.Features.SplitTunneling;

    public class IpSplitTunnelingClient : IIpSplitTunnelingClient
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IVpnHubConnection _vpnHubConnection;
        private readonly IHostnameResolver _hostnameResolver;

        public IpSplitTunnelingClient(IVpnHubConnection vpnHubConnection, IHostnameResolver hostnameResolver)
        {
            _vpnHubConnection = vpnHubConnection;
            _hostnameResolver = hostnameResolver;
        }

        public async global::System.Threading.Tasks.Task EnableIpSplitTunneling(string[] domains, int ipv4InterfaceIndex, string gatewayAddress)
        {
            var domainsArray = await Map(domains);
            await HandleResult(() => _vpnHubConnection.IpSplitTunnelHub.Invoke(h => h.EnableIpSplitTunnel(domainsArray, ipv4InterfaceIndex, gatewayAddress)));
        }

        public async global::System.Threading.Tasks.Task DisableIpSplitTunneling()
        {
            await HandleResult(() => _vpnHubConnection.IpSplitTunnelHub.Invoke(h => h.DisableIpSplitTunnel()));
        }

        private static async Task HandleResult(Func<Task<FluentResults.Result>> func)
        {
            // A failed Result becomes an IPSplitTunnelFailed DomainException without the hub's
            // error details, so callers handle an exception rather than a Result.
            if ((await func()).IsFailed)
            {
                throw new DomainException(DomainExceptionTypes.IPSplitTunnelFailed);
            }
        }

        private async Task<string[]> Map(IEnumerable<string> domains)
        {
            var ips = new List<string>();
            foreach (var domain in domains)
            {
                try
                {
                    // A domain that throws during resolution is logged and skipped. For example,
                    // with two domains where the second fails, only the first domain's addresses
                    // are sent. If every lookup fails, an empty array is sent.
                    ips.AddRange(await _hostnameResolver.ResolveHostnames(domain, true));
                }
                catch (Exception ex)
                {
                    _logger.Warn(ex, $"Something went wrong resolving domain name {domain}");
                }
            }

            return ips.ToArray();
        }
    }
}
