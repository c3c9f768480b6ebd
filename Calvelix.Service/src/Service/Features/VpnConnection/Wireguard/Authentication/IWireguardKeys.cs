/*
 * Supplies WireGuard Keypairs through reuse-or-refresh, a forced refresh, a self-heal refresh, a
 * bool validity check, and per-user dedicated IP keys, the only call here that takes no token.
 */
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Authentication
{
    public interface IWireguardKeys
    {
        Task<Keypair> GetOrRefreshKeys(CancellationToken token = default);

        Task<Keypair> RefreshKeys(CancellationToken token = default);

        Task<Keypair> RefreshKeysForSelfHeal(CancellationToken token = default);

        Task<bool> ValidateKeys(CancellationToken token = default);

        Task<Keypair> GetDedicatedIpKeys(string userId);
    }
}
