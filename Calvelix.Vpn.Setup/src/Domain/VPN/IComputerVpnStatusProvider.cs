using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Calvelix.Domain.VPN
{
    public interface IComputerVpnStatusProvider
    {
        /// <summary>
        /// General check, separate from the two that tell another VPN from this app's own.
        /// </summary>
        Task<bool> IsConnectedToVpn();

        /// <returns>True if other VPN is enabled</returns>
        Task<bool> IsConnectedToOtherVpn();
        /// <returns>True if Calvelix is enabled</returns>
        Task<bool> IsConnectedWithCalvelix();

        Task<NetworkInterface> GetActiveCalvelixNetworkInterface();
    }
}
