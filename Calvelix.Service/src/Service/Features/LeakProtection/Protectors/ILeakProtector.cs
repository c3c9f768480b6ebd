/*
 * Declares updates to the bypass lists (apps, IPs, DNS IPs) and the enabling and disabling of leak
 * protection.
 */
using Calvelix.Service.Features.LeakProtection.Callbacks;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.LeakProtection.Protectors
{
    public interface ILeakProtector
    {
        Task UpdateBypasserApps(string[] bypassedApps, string[] routeViaVpnApps);

        Task UpdateBypassedIps(string[] bypassedIps);

        Task UpdateBypassedDnsIps(string[] bypassedDnsIps);

        /// <summary>
        /// Only protocol and locationIpAddress are required; dhcp121WhitelistedIp, callbacks and
        /// token have defaults, so callers can leave them out.
        /// </summary>
        Task EnableCalvelixLeakProtection(
            VpnProtocol protocol,
            string locationIpAddress,
            string? dhcp121WhitelistedIp = null,
            LeakProtectorCallbacks? callbacks = null,
            CancellationToken token = default);

        Task DisableCalvelixLeakProtection();
    }
}
