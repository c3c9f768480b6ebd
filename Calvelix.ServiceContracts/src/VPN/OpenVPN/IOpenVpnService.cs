/*
 * Contract for an OpenVPN connection service: connect to an entry using a protocol number,
 * disconnect, and read the current connection snapshot.
 */
using System.Threading.Tasks;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;

namespace Calvelix.ServiceContracts.VPN.OpenVPN
{
    public interface IOpenVpnService
    {
        Task Connect(OpenVpnEntry connection, int protocol);

        Task Disconnect(bool isReconnectAfterDrop = false);

        Task<VPN.Models.VpnConnection> GetCurrentConnectionAsync();
    }
}
