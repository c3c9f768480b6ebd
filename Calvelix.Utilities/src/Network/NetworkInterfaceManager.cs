/*
 * Passes straight through to the framework's static NetworkInterface.GetAllNetworkInterfaces,
 * placing that system query behind an interface.
 */
using System.Net.NetworkInformation;

namespace Calvelix.Utilities.Network
{
    public class NetworkInterfaceManager : INetworkInterfaceManager
    {
        public NetworkInterface[] GetAllNetworkInterfaces()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        }
    }
}
