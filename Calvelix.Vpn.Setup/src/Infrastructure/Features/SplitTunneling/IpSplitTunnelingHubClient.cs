/*
 * Turns a list of domain names into IP address strings on the client, then asks a remote service
 * over the hub connection to enable IP split tunneling with those addresses. The same connection
 * is used to disable split tunneling or stop the driver. Each hub call returns an int result code,
 * and any nonzero code is logged and raised as a DomainException that carries the code. The
 * injected connection is the only state the methods share.
 */
namespace Calvelix.Infrastructure.Features.SplitTunneling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net;
    using System.Threading.Tasks;
    using Domain.Errors;
    using Domain.Features.SplitTunneling;
    using Domain.Hubs;
    using Infrastructure.ApplicationCommunication;
    using Infrastructure.Communication.SignalR.HubProxies;
    using NLog;
    using ServiceContracts.SplitTunneling;

    public class IpSplitTunnelingHubClient : IIpSplitTunnelingClient
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly IVpnHubConnection vpnHubConnection;

        public IpSplitTunnelingHubClient(IVpnHubConnection vpnHubConnection)
        {
            this.vpnHubConnection = vpnHubConnection;
        }

        public async Task EnableIpSplitTunneling(string[] domains)
        {
            // Names are resolved before the hub call, and names that fail are left out, so the
            // service may get an empty array when none resolve.
            var ips = await ResolveDomainsToIps(domains);
            var resultCode = await this.vpnHubConnection.IpSplitTunnelHub.Get(c => c.EnableIpSplitTunnel(ips));
            CheckResponseCode(resultCode, nameof(IIpSplitTunnelingService.EnableIpSplitTunnel));
        }

        public async Task DisableIpSplitTunneling()
        {
            var resultCode = await this.vpnHubConnection.IpSplitTunnelHub
                .Get(c => c.DisableIpSplitTunnel());
            CheckResponseCode(resultCode, nameof(IIpSplitTunnelingService.DisableIpSplitTunnel));
        }

        public async Task StopDriver()
        {
            var resultCode = await this.vpnHubConnection.IpSplitTunnelHub
                .Get(c => c.StopDriver());
            CheckResponseCode(resultCode, nameof(IIpSplitTunnelingService.StopDriver));
        }

        private static void CheckResponseCode(int resultCode, string methodName)
        {
            // Only zero counts as success; for example, a code of 5 logs an error and throws with
            // 5 as its argument.
            if (resultCode == 0)
            {
                return;
            }

            Log.Error($"{methodName}() did not succeed. Code: {resultCode}");
            throw new DomainException(DomainExceptionTypes.ServiceMethodNonZeroResultWithArg, resultCode);
        }

        private static async Task<string[]> ResolveDomainsToIps(IEnumerable<string> domains)
        {
            var ips = new List<string>();

            // Each name is awaited in turn, so the lookups run one after another rather than in
            // parallel.
            foreach (var domain in domains)
            {
                try
                {
                    var addresses = await Dns.GetHostAddressesAsync(domain);
                    // One domain can add several addresses, and duplicates across domains are
                    // kept.
                    ips.AddRange(addresses.Select(a => a.ToString()));
                }
                catch (Exception ex)
                {
                    // A failed lookup only logs a warning for that domain, and the loop goes on
                    // with the rest.
                    Log.Warn(ex, $"Error resolving domain to Ip(s): {domain}");
                }
            }

            return ips.ToArray();
        }
    }
}
