/*
 * Answers VPN-state questions by filtering the adapter list from the injected interface provider,
 * and each public query asks the provider again instead of reusing an earlier result. All four
 * queries share one filter for adapters that are Up and look like tunnels. They then apply Any,
 * FirstOrDefault or the own/foreign split on that result. Only the foreign-adapter check writes a
 * log entry, listing what it found.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.VPN
{
    /// <summary>
    /// Adapters count as tunnels when they are Up and have a TAP description. Own ones carry
    /// "Calvelix" in name or description; all others are foreign.
    /// </summary>
    public class ComputerVpnStatusProvider : IComputerVpnStatusProvider
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        private readonly INetworkInterfaceProvider _networkInterfaceProvider;

        public ComputerVpnStatusProvider(INetworkInterfaceProvider networkInterfaceProvider)
        {
            _networkInterfaceProvider = networkInterfaceProvider;
        }

        /// <summary>
        /// True when at least one tunnel adapter is Up, whether it is own or foreign.
        /// </summary>
        public async Task<bool> IsConnectedToVpn()
        {
            var vpnNetworkInterfaces = await GetOperationalVpnNetworkInterfaces();
            return vpnNetworkInterfaces.Any();
        }

        public async Task<bool> IsConnectedToOtherVpn()
        {
            // ToList fixes the result once, so the Any check and the log message enumerate the
            // same adapters instead of running the lazy filter twice.
            var outerVpnAdapters = (await GetOperationalVpnNetworkInterfaces()).Where(IsNotCalvelixNetworkInterface).ToList();
            bool hasOuterVpn = outerVpnAdapters.Any();
            if (hasOuterVpn)
            {
                _log.Warn("Found	other	VPN	connections:	"	+ string.Join(", ", outerVpnAdapters.Select(x=>$"{x.Name}, {x.Description}")));
            }

            return hasOuterVpn;
        }

        public async Task<bool> IsConnectedWithCalvelix()
        {
            var vpnNetworkInterfaces = await GetOperationalVpnNetworkInterfaces();
            return vpnNetworkInterfaces.Any(IsCalvelixNetworkInterface);
        }

        /// <summary>
        /// Gives null when no own adapter is Up; with several, the first in the provider's order
        /// wins.
        /// </summary>
        public async Task<NetworkInterface> GetActiveCalvelixNetworkInterface()
        {
            var vpnNetworkInterfaces = await GetOperationalVpnNetworkInterfaces();
            return vpnNetworkInterfaces.FirstOrDefault(IsCalvelixNetworkInterface);
        }

        /// <summary>
        /// The returned sequence is lazy: both Where filters run over the fetched array each time a
        /// caller enumerates it.
        /// </summary>
        private async Task<System.Collections.Generic.IEnumerable<NetworkInterface>> GetOperationalVpnNetworkInterfaces()
        {
            var operationalVpnAdapters = await _networkInterfaceProvider.GetAll();
            return operationalVpnAdapters
                .Where(_=>_.OperationalStatus == OperationalStatus.Up)
                .Where(IsVpnNetworkInterface);
        }

        /// <summary>
        /// string.Contains(string) is ordinal and case-sensitive, so only the exact casing
        /// "Calvelix" marks an adapter as own.
        /// </summary>
        private static bool IsCalvelixNetworkInterface(NetworkInterface ni)
        {
            return ni.Name.Contains("Calvelix")
                   || ni.Description.Contains("Calvelix");
        }

        private static bool IsNotCalvelixNetworkInterface(NetworkInterface ni)
        {
            return !IsCalvelixNetworkInterface(ni);
        }

        /// <summary>
        /// Only the description is inspected, never the name; "TAP-VPN" is matched
        /// case-sensitively, while the other three markers ignore case.
        /// </summary>
        private static bool IsVpnNetworkInterface(NetworkInterface ni)
        {
            if (ni.Description.Contains("TAP-Windows", System.StringComparison.InvariantCultureIgnoreCase)) return true;
            if (ni.Description.Contains("TAP-VPN")) return true;
            if (ni.Description.Contains("TAP-Win32", System.StringComparison.InvariantCultureIgnoreCase)) return true;
            return ni.Description.Contains("TAP OpenVPN", System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
