/*
 * Builds a WireguardConfig for a location and a user; the two overloads differ only in taking a
 * single DNS string or an array of them.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.VpnConnection.Wireguard
{
    public interface IWireguardConfigurator
    {
        Task<WireguardConfig> Build(Location location, string[] dns, string userId, CancellationToken token = default);

        Task<WireguardConfig> Build(Location location, string dns, string userId, CancellationToken token = default);
    }
}
