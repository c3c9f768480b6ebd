/*
 * Entry point for IP-based split tunneling that forwards enable and disable calls to the IP
 * splitter.
 */
using System.Threading.Tasks;
using Calvelix.Service.Features.Bypasser.Splitting;
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Service.Features.Bypasser.Hubs;

public class IpSplitTunnelHub : IIpSplitTunnelingHub
{
    private readonly IIpSplitTunneling _splitTunnel;

    public IpSplitTunnelHub(IIpSplitTunneling splitTunnel)
    {
        _splitTunnel = splitTunnel;
    }

    public async Task EnableIpSplitTunnel(string[] ips, int ipv4InterfaceIndex, string gatewayAddress)
    {
        // An empty IP list is treated as a request to turn splitting off, and the interface and
        // gateway are ignored. A null array would throw here.
        if (ips.Length == 0)
        {
            await DisableIpSplitTunnel();
            return;
        }
        
        await _splitTunnel.Enable(ips, ipv4InterfaceIndex, gatewayAddress);
    }
    
    public async Task DisableIpSplitTunnel()
    {
        await _splitTunnel.Disable();
    }
}
