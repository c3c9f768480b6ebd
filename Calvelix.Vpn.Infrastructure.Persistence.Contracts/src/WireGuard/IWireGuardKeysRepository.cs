/*
 * Stores one WireGuard key pair; GetKeyPair may return null and DeleteKeyPair removes the pair.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

public interface IWireGuardKeysRepository
{
    Task UpdateKeyPair(WireGuardKeysData keyPair);
    Task<WireGuardKeysData?> GetKeyPair();
    Task DeleteKeyPair();
}
