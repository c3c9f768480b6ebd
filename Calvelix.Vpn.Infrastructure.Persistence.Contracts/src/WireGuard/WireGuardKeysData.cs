/*
 * Immutable record of a WireGuard key pair as strings, plus when the keys expire.
 */
using System;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;
public record WireGuardKeysData
{
    public required string PublicKey { get; init; }
    public required string PrivateKey { get; init; }
    public required DateTime KeyExpiresAt { get; init; }
}
