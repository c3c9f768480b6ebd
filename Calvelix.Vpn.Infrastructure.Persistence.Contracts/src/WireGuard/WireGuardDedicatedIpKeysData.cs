/*
 * Immutable record holding a WireGuard public and private key as strings.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

public record WireGuardDedicatedIpKeysData
{
    public required string PublicKey { get; init; }
    public required string PrivateKey { get; init; }
}
