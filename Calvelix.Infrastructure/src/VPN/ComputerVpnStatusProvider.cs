/*
 * Works out VPN status from the machine's network interfaces that are up and whose description
 * looks like a tunnel adapter. Every public query reads the interface list again, so each answer
 * reflects the moment of the call. An interface counts as this product's own when its name
 * contains the WireGuard adapter name or its description contains the offload text. The other-VPN
 * check inverts that test.
 */
using NLog;
using Calvelix.Domain.VPN;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.VPN
{
    public class ComputerVpnStatusProvider : IComputerVpnStatusProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly INetworkInterfaceProvider _networkInterfaceProvider;

        /// <summary>
        /// Compared with the interface Name, ordinally and case-sensitively.
        /// </summary>
        private const string WireguardAdapterName = "CalvelixWireGuard";
        /// <summary>
        /// Compared with the interface Description, ordinally and case-sensitively.
        /// </summary>
        private const string DcoAdapterDescription = "OpenVPN Data Channel Offload";

        public ComputerVpnStatusProvider(INetworkInterfaceProvider networkInterfaceProvider)
        {
            _networkInterfaceProvider = networkInterfaceProvider;
        }

        /// <summary>
        /// Any Calvelix adapter or other VPN adapter that is up counts as connected.
        /// </summary>
        public async Task<bool> IsConnectedToVpn()
        {
            var result = await GetAllActiveVpnNetworkInterfaces();
            return result.Any();
        }

        /// <summary>
        /// Leaves out the Calvelix adapters and logs a warning that lists the name and description
        /// of every other VPN adapter found.
        /// </summary>
        public async Task<bool> IsConnectedToOtherVpn()
        {
            var activeNetworkInterfaces = (await GetAllActiveVpnNetworkInterfaces())
                .Where(IsNotCalvelixConnection)
                .ToList();

            var isConnectedToOtherVpn = activeNetworkInterfaces.Any();

            LogOtherVpnDetected(activeNetworkInterfaces, isConnectedToOtherVpn);

            return isConnectedToOtherVpn;
        }

        public async Task<bool> IsConnectedWithCalvelix()
        {
            return (await GetAllActiveVpnNetworkInterfaces()).Any(IsCalvelixConnection);
        }

        /// <summary>
        /// Returns null when no matching interface is up; if several match, the first in provider
        /// order wins.
        /// </summary>
        public async Task<NetworkInterface> GetActiveCalvelixNetworkInterface()
        {
            return (await GetAllActiveVpnNetworkInterfaces()).FirstOrDefault(IsCalvelixConnection);
        }

        /// <summary>
        /// "tap", "wireguard" and "data channel offload" ignore case, but "tun" is case-sensitive.
        /// The ISATAP exclusion is needed because "Microsoft ISATAP Adapter" would otherwise match
        /// on "TAP".
        /// </summary>
        private async Task<global::System.Collections.Generic.IEnumerable<NetworkInterface>> GetAllActiveVpnNetworkInterfaces()
        {
            var allNetworkInterfaces = await _networkInterfaceProvider.GetAll();
            return allNetworkInterfaces
                .Where(a => a.OperationalStatus == OperationalStatus.Up)
                .Where(a => (a.Description.Contains("tap", global::System.StringComparison.InvariantCultureIgnoreCase) ||
                            a.Description.Contains("tun") ||
                            a.Description.Contains("wireguard", global::System.StringComparison.InvariantCultureIgnoreCase) ||
                            a.Description.Contains("data channel offload", global::System.StringComparison.InvariantCultureIgnoreCase)) &&
                            !a.Description.Contains("Microsoft ISATAP Adapter", global::System.StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool IsCalvelixConnection(NetworkInterface networkInterface)
        {
            return networkInterface.Name.Contains(WireguardAdapterName) ||
                   networkInterface.Description.Contains(DcoAdapterDescription);
        }

        private static bool IsNotCalvelixConnection(NetworkInterface networkInterface)
        {
            return !IsCalvelixConnection(networkInterface);
        }

        private static void LogOtherVpnDetected(global::System.Collections.Generic.IEnumerable<NetworkInterface> otherVpnNetworkInterfaces, bool isOtherVpnDetected)
        {
            if (!isOtherVpnDetected)
            {
                return;
            }

            // The list is written as "Name:Description" pairs joined by commas, e.g. "Ethernet
            // 3:TAP-Windows Adapter V9".
            _logger.Warn("Other VPN is detected: " + string.Join(",", otherVpnNetworkInterfaces.Select(p => p.Name + ":" + p.Description)));
        }
    }
}
