/*
 * Immutable result carrying auth, renew and registration tokens plus a user email; Error is
 * required but nullable, so creators must assign it explicitly, even to null.
 */
using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.ServiceContracts.Authentication.Responses;

public record ExternalLoginResponse
{
    public required string AuthToken { get; init; }
    public required string RenewToken { get; init; }
    public required string UserEmail { get; init; }
    public required string RegistrationToken { get; init; }
    public required ExternalLoginError? Error { get; init; }
}
