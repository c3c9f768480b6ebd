/*
 * Turns IP split tunnelling on for the given addresses or off, each returning an integer result.
 */
namespace Calvelix.Service.SplitTunneling;

public interface IIpSplitTunneling
{
    Task<int> Enable(string[] ips, int ipv4InterfaceIndex, string gatewayAddress);

    Task<int> Disable();
}
