using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Calvelix.Utilities.Network;

public static class NetworkInterfaceAddressExtensions
{
    /// <summary>
    /// The adapter's first IPv4 unicast address, or null.
    /// </summary>
    public static IPAddress GetAdapterUnicastAddress(this NetworkInterface networkInterface) =>
        networkInterface.GetIPProperties().UnicastAddresses
            .FirstOrDefault(address => address.Address.AddressFamily == AddressFamily.InterNetwork)?.Address;

    /// <summary>
    /// Throws FormatException when Id is not a GUID. GetNetworkInterfaceById uses TryParse instead
    /// and skips such adapters.
    /// </summary>
    public static Guid GetIdAsGuid(this NetworkInterface networkInterface) => Guid.Parse(networkInterface.Id);
}
