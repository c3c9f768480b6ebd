/*
 * Exposes IP split tunnelling as a service contract that forwards to IIpSplitTunneling and returns
 * its codes, 0 for success and 1 for failure.
 */
using System.Threading.Tasks;
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Service.SplitTunneling
{
    public class IpSplitTunnelHub : IIpSplitTunnelingService
    {
        private readonly IIpSplitTunneling _splitTunnel;

        public IpSplitTunnelHub(IIpSplitTunneling splitTunnel)
        {
            _splitTunnel = splitTunnel;
        }

        public async Task<int> EnableIpSplitTunnel(string[] ips, int ipv4InterfaceIndex, string gatewayAddress)
        {
            // An empty address list is treated as a disable request rather than an enable with no
            // routes.
            if (ips.Length == 0)
            {
                return await DisableIpSplitTunnel();
            }

            return await _splitTunnel.Enable(ips, ipv4InterfaceIndex, gatewayAddress);
        }

        public async Task<int> DisableIpSplitTunnel()
        {
            return await _splitTunnel.Disable();
        }
    }
}
