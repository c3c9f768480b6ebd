/*
 * Declares an async fetch of the system's NetworkInterface array.
 */
using System.Net.NetworkInformation;

namespace Calvelix.Infrastructure.VPN;

public interface INetworkInterfaceProvider
{
    Task<NetworkInterface[]> GetAll();
}
