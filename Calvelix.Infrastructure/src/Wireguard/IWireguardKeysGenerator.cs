/*
 * Contract for producing a new WireGuard key pair synchronously.
 */
using Calvelix.Domain.Wireguard;

namespace Calvelix.Infrastructure.Wireguard;

public interface IWireguardKeysGenerator
{
    KeyPair GenerateKeyPair();
}
