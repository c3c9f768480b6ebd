/*
 * Answers questions about VPN connections on the machine by filtering the network interfaces
 * returned by the injected provider. Every public query starts from the same list: interfaces that
 * are up and whose description suggests a tunnel adapter (TAP, TUN, WireGuard or OpenVPN data
 * channel offload), minus the ISATAP adapter. The queries then split that list by whether the
 * interface name marks it as the product's own connection. Each call fetches interfaces afresh, so
 * nothing is cached between calls, and the other-VPN query also logs a warning naming what it
 * found.
 */
using NLog;
using Calvelix.Utilities.Network;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Networking.VPN
{
    public class ComputerVpnStatusProvider : IComputerVpnStatusProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly INetworkInterfaceProvider _networkInterfaceProvider;

        public ComputerVpnStatusProvider(INetworkInterfaceProvider networkInterfaceProvider)
        {
            _networkInterfaceProvider = networkInterfaceProvider;
        }

        public async Task<bool> IsConnectedToVpn()
        {
            IEnumerable<NetworkInterface> activeVpnNetworkInterfaces = await GetAllActiveVpnNetworkInterfaces();
            // True for any matching tunnel adapter, the product's own included.
            return activeVpnNetworkInterfaces.Any();
        }

        /// <summary>
        ///     Indicates whether there is another vpn existing on a computer.
        /// </summary>
        /// <returns>TRUE - if other VPN is detected, otherwise - FALSE</returns>
        public async Task<bool> IsConnectedToOtherVpn()
        {
            // ToList runs the lazy filters once, so the Any check and the log below see the same
            // interfaces.
            var otherVpnNetworkInterfaces = (await GetAllActiveVpnNetworkInterfaces())
                .Where(IsNotCalvelixConnection)
                .ToList();
            var isOtherVpnDetected = otherVpnNetworkInterfaces.Any();
            LogOtherVpnDetected(otherVpnNetworkInterfaces, isOtherVpnDetected);
            return isOtherVpnDetected;
        }

        /// <summary>
        ///     Indicates whether there is a calvelix vpn existing on a computer.
        /// </summary>
        /// <returns>TRUE - if PriveLio is detected, otherwise - FALSE</returns>
        public async Task<bool> IsConnectedWithCalvelix()
        {
            IEnumerable<NetworkInterface> activeVpnNetworkInterfaces = await GetAllActiveVpnNetworkInterfaces();

            return activeVpnNetworkInterfaces.Any(IsCalvelixConnection);
        }

        public async Task<NetworkInterface> GetActiveCalvelixNetworkInterface()
        {
            IEnumerable<NetworkInterface> activeVpnNetworkInterfaces = await GetAllActiveVpnNetworkInterfaces();

            // Null when no active adapter matches; with several, the first in the provider's order
            // wins.
            return activeVpnNetworkInterfaces.FirstOrDefault(IsCalvelixConnection);
        }

        private async Task<IEnumerable<NetworkInterface>> GetAllActiveVpnNetworkInterfaces()
        {
            IEnumerable<NetworkInterface> networkInterfaces =
                await _networkInterfaceProvider.GetAllNetworkInterfacesWithRetries();
            // Deferred query: filters run when the caller enumerates it. Unlike the other terms,
            // "tun" is matched case-sensitively. "Microsoft ISATAP Adapter" contains "tap", so
            // without the last filter it would pass as a VPN.
            return networkInterfaces
                .Where(x => x.OperationalStatus == OperationalStatus.Up)
                .Where(x => x.Description.Contains("tap", System.StringComparison.InvariantCultureIgnoreCase)
                            || x.Description.Contains("tun")
                            || x.Description.Contains("wireguard", System.StringComparison.InvariantCultureIgnoreCase)
                            || x.Description.Contains("data channel offload",
                                System.StringComparison.InvariantCultureIgnoreCase))
                .Where(x => !x.Description.Contains("Microsoft ISATAP Adapter",
                    System.StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool IsCalvelixConnection(NetworkInterface networkInterface)
        {
            // Matches on Name rather than Description, case-sensitively and as a substring, so
            // "CalvelixWireGuard 2" also counts.
            return networkInterface.Name.Contains("CalvelixWireGuard")
                || networkInterface.Name.Contains("OpenVPN Data Channel Offload for Calvelix");
        }

        private static bool IsNotCalvelixConnection(NetworkInterface networkInterface)
        {
            return !IsCalvelixConnection(networkInterface);
        }

        private static void LogOtherVpnDetected(IEnumerable<NetworkInterface> otherVpnNetworkInterfaces, bool isOtherVpnDetected)
        {
            if (isOtherVpnDetected)
            {
                // Each other adapter appears as Name:Description, joined by commas.
                _logger.Warn("Other VPN is detected: " +
                             string.Join(",", otherVpnNetworkInterfaces.Select(i => i.Name + ":" + i.Description)));
            }
        }
    }
}
