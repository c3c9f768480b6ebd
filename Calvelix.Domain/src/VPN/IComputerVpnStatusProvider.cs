using System.Net.NetworkInformation;

namespace Calvelix.Domain.VPN
{
    /// <summary>
    /// Provides information about VPN status of the machine.
    /// </summary>
    public interface IComputerVpnStatusProvider
    {
        /// <summary>
        /// Is machine currently connected to VPN.
        /// </summary>
        /// <returns>True if this machine is conectd to VPN.</returns>
        Task<bool> IsConnectedToVpn();

        /// <summary>
        /// Is machine currently connected to any VPN, except Calvelix VPN.
        /// </summary>
        /// <returns>True if this machine is connected to a VPN that is not Calvelix VPN.</returns>
        Task<bool> IsConnectedToOtherVpn();

        /// <summary>
        /// Is machine connected to Calvelix VPN.
        /// </summary>
        /// <returns>True if machine is currently connected to Calvelix VPN.</returns>
        Task<bool> IsConnectedWithCalvelix();

        /// <summary>
        /// Gets an active network interface that belongs to Calvelix VPN tunnel.
        /// </summary>
        /// <returns>Active VPN Calvelix network interface or null if current computer is not connected to Calvelix VPN.</returns>
        Task<NetworkInterface> GetActiveCalvelixNetworkInterface();
    }
}
