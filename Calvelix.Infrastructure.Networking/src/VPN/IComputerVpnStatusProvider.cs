using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Networking.VPN;

public interface IComputerVpnStatusProvider
{
    /// <summary>
    /// Detects any VPN, another vendor's VPN, or this client's own connection.
    /// </summary>
    Task<bool> IsConnectedToVpn();

    Task<bool> IsConnectedToOtherVpn();

    Task<bool> IsConnectedWithCalvelix();

    /// <summary>
    /// Null when no active Calvelix interface is found.
    /// </summary>
    Task<NetworkInterface?> GetActiveCalvelixNetworkInterface();
}
