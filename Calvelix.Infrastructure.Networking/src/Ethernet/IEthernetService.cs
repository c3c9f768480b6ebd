/*
 * Contract returning the active Ethernet adapter's MAC address as a string.
 */
namespace Calvelix.Infrastructure.Networking.Ethernet;

public interface IEthernetService
{
    string GetActiveEthernetMACAddress();
}
