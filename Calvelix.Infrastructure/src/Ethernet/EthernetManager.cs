/*
 * Returns the MAC address of the first Ethernet interface that is up, as PhysicalAddress text, or
 * null if no such interface exists.
 */
using System.Linq;
using System.Net.NetworkInformation;
using Calvelix.Domain.Ethernet;

namespace Calvelix.Infrastructure.Ethernet;

public sealed class EthernetManager : IEthernetManager
{
    public string GetActiveEthernetMACAddress()
    {
        // Wireless and down interfaces are skipped, and when several match, the enumeration order
        // picks the first.
        var activeEthernet = NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(ni =>
                ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                ni.OperationalStatus == OperationalStatus.Up);
        return activeEthernet?.GetPhysicalAddress().ToString();
    }
}
