/*
 * Contract for a Wireguard connection service: connect or reconnect with a config, disconnect, and
 * read the current connection snapshot.
 */
using System.Threading.Tasks;
using Calvelix.ServiceContracts.VPN.Models;
namespace Calvelix.ServiceContracts.VPN.Wireguard
{
    public interface IWireguardConnectionService
    {
        Task Connect(WireguardConfig config);
        Task Reconnect(WireguardConfig config);
        Task Disconnect(bool isReconnectAfterDrop = false);
        Task<VPN.Models.VpnConnection> GetCurrentConnection();
    }
}
