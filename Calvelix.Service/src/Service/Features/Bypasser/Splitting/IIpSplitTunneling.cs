/*
 * Enable takes the same IP list, interface index and gateway arguments as route adding, while
 * Disable takes none.
 */
namespace Calvelix.Service.Features.Bypasser.Splitting
{
    public interface IIpSplitTunneling
    {
        Task Enable(string[] ips, int ipv4InterfaceIndex, string gatewayAddress);

        Task Disable();
    }
}
