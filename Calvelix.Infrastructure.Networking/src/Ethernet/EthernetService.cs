/*
 * Returns the MAC address of the first Ethernet interface that is up, in the order the operating
 * system lists them.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace Calvelix.Infrastructure.Networking.Ethernet
{
    public class EthernetService : IEthernetService
    {
        public string GetActiveEthernetMACAddress()
        {
            NetworkInterface? networkInterface = 
                NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(i => i.NetworkInterfaceType == NetworkInterfaceType.Ethernet && 
                                                                               i.OperationalStatus == OperationalStatus.Up); 

            // Null when no interface matches; otherwise uppercase hex without separators, e.g.
            // 001A2B3C4D5E.
            return networkInterface?.GetPhysicalAddress().ToString();
        }
    }
}
