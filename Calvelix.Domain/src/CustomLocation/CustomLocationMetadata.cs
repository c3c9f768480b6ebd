/*
 * Positional record bundling a custom location's id, name, keys and network settings, compared by
 * value.
 */
namespace Calvelix.Domain.CustomLocation;

public record CustomLocationMetadata(
    Guid Id,
    string Name,
    int NameIndex,
    string Address,
    string PrivateKey,
    string Dns,
    string PublicKey,
    string AllowedIps,
    string Endpoint,
    string ServerAddress);
