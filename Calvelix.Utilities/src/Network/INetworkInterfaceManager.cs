/*
 * Abstraction over listing the machine's network interfaces, so the system query can be swapped
 * out.
 */
using System.Net.NetworkInformation;

namespace Calvelix.Utilities.Network
{
    public interface INetworkInterfaceManager
    {
        NetworkInterface[] GetAllNetworkInterfaces();
    }
}
