/*
 * Immutable record pairing an auth token with its renew token.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

public record AuthenticationData
{
    public required string AuthToken { get; init; }
    public required string RenewToken { get; init; }
}
