/*
 * Produces a WireGuard Keypair synchronously, with no inputs.
 */
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Authentication
{
    public interface IWireguardKeysGenerator
    {
        Keypair GenerateKeyPair();
    }
}
