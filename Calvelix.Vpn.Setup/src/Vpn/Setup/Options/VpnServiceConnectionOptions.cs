/*
 * Immutable options record whose single required timeout must be set in an object initializer.
 */
namespace Calvelix.Vpn.Setup.Options;

public record VpnServiceConnectionOptions
{
    public required TimeSpan ServiceWaitTimeout { get; init; }
}
