/*
 * Holds one host route as read-only data: the address, the IPv4 interface index and the gateway it
 * goes through.
 */
namespace Calvelix.Service.SplitTunneling
{
    public class BypassedIp
    {
        public string Ip { get; }
        public int InterfaceIndex { get; }
        public string Gateway { get; }

        public BypassedIp(string ip, int interfaceIndex, string gateway)
        {
            Ip = ip;
            InterfaceIndex = interfaceIndex;
            Gateway = gateway;
        }
    }
}
