/*
 * Contract that asynchronously returns network interfaces as .NET NetworkInterface objects.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.VPN;

public interface INetworkInterfaceProvider
{
    Task<NetworkInterface[]> GetAll();
}
