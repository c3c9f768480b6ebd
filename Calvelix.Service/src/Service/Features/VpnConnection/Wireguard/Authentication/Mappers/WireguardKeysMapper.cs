/*
 * Extension method that copies the stored public and private key strings of a WireGuardKeysData
 * into a new Keypair, with no checks or conversion.
 */
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Authentication.Mappers
{
    public static class WireguardKeysMapper
    {
        public static Keypair MapKeypair(this WireGuardKeysData response)
        {
            return new Keypair
            {
                Public = response.PublicKey,
                Private = response.PrivateKey
            };
        }
    }
}
